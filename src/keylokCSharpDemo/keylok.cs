using System.Runtime.InteropServices;

namespace keylokCSharpDemo
{
    /// <summary>
    /// Static wrapper around the dongle library. Every call goes through KFUNC with four integer
    /// arguments, and KTASK leaves its split result in shared static fields.
    /// </summary>
    public class keylok
    {
        /* DECLARE aliases for DLLs */
        [DllImport("KL2DLL32.DLL", CharSet = CharSet.Auto)]
        private static extern uint KFUNC(int arg1, int arg2, int arg3, int arg4);   // FOR ETHERNET CLIENT
        [DllImport("KL2DLL32.DLL", CharSet = CharSet.Auto)]
        private static extern uint KEYBD(int arg1);

        public static ushort LaunchAntiDebugger = 0;

        private static ushort ValidateCode1 = 0xC129;
        private static ushort ValidateCode2 = 0x49BE;
        private static ushort ValidateCode3 = 0x4F81;

        //Set by Key-Lok tool
        private static ushort ClientIDCode1 = 0x8435;
        private static ushort ClientIDCode2 = 0xFC88;

        //Secure Codes 
        private static ushort ReadCode1 = 0xB5FB;
        private static ushort ReadCode2 = 0x9851;
        private static ushort ReadCode3 = 0xAD58;

        //Secure Codes 
        private static ushort WriteCode1 = 0x6C17;
        private static ushort WriteCode2 = 0x9E00;
        private static ushort WriteCode3 = 0x1B8B;

        //Function Calls
        private static ushort KLCheck = 1;
        private static ushort ReadAuth = 2;
        private static ushort GetSN = 3;
        private static ushort GetVarWord = 4;
        private static ushort WriteAuth = 5;
        private static ushort WriteVarWord = 6;

        /// <summary>
        /// Rotates 16 bits to the left, so bits shifted past bit 15 come back at the bottom. For
        /// 0x8001 rotated by 1, d is 0x10002, giving 0x0002 | 0x0001 = 0x0003. Callers keep n
        /// within 0..15 by masking.
        /// </summary>
        static private ushort RotateLeft(ushort val, int n)
        {
            int d = val << n;
            return (ushort)((d & 0xffff) | (d >> 16));
        }//RotateLeft()

        /// <summary>
        /// Works as a challenge and response. The first call returns a 32-bit query, and the second
        /// sends an answer computed from its two halves. The device counts as present only when
        /// both halves of the reply equal the two client ID codes. The two calls must stay in this
        /// order.
        /// </summary>
        public static bool IsPresent()
        {
            uint encCode;
            ushort cCode, dCode;

            //Get Query from Dongle
            encCode = KFUNC((int)KLCheck, (int)ValidateCode1, (int)ValidateCode2, (int)ValidateCode3);   //ETHERNET CLIENT

            //Decode query from KEY-LOK
            cCode = (ushort)(encCode & 0xffff);
            // The low 16 bits go to cCode and the high 16 bits to dCode.
            dCode = (ushort)(encCode >> 16);

            //Send Response to KEY-LOK
            uint re;
            re = KFUNC(
                (int)(RotateLeft(cCode, dCode & 0x0007) ^ ReadCode3 ^ dCode),
                (int)(RotateLeft(dCode, cCode & 0x000f)),
                (int)(cCode ^ dCode), 0);

            //Decode response
            cCode = (ushort)(re & 0xffff);
            dCode = (ushort)(re >> 16);

            if (cCode == ClientIDCode1 && dCode == ClientIDCode2)
                return true;
            else
                return false;
        }//IsPresent()

        public static void Reset()
        {
            //Reboot KEY-LOK; authorization is terminated
            uint retCode;
            retCode = KFUNC((int)KLCheck, 0, 0, 0);   //ETHERNET CLIENT
        }//Reset()

        public static void AuthorizeRead()
        {
            uint retCode;
            //Send authorization code for reads
            retCode = KFUNC((int)ReadAuth, (int)ReadCode1, (int)ReadCode2, (int)ReadCode3);   //ETHERNET CLIENT
        }//AuthorizeRead()

        public static void AuthorizeWrite()
        {
            uint retCode;
            //Send authorization code for write
            retCode = KFUNC((int)WriteAuth, (int)WriteCode1, (int)WriteCode2, (int)WriteCode3);   //ETHERNET CLIENT
        }//AuthorizeWrite()

        public static ushort ReadSerialNo()
        {
            uint retCode;
            //Return the Serial Number
            retCode = KFUNC((int)GetSN, 0, 0, 0);   //ETHERNET CLIENT
            // Only the low 16 bits of the result are kept.
            return ((ushort)retCode);
        }//ReadSerialNo()

        public static ushort ReadRegister(int reg)
        {
            uint retCode;
            //Read a register
            if (reg < 0 || reg > 55)
                return 0;
            // Only registers 0 to 55 are read. An out-of-range index returns 0 without calling the
            // device, the same value a register holding 0 would give.
            retCode = KFUNC((int)GetVarWord, (int)reg, 0, 0);   //ETHERNET CLIENT
            return ((ushort)retCode);
        }//ReadRegister()

        public static void WriteRegister(int reg, ushort val)
        {
            uint retCode;
            //Write a value to the register
            if (reg < 0 || reg > 55)
                return;
            // An out-of-range index is ignored without any error.
            retCode = KFUNC((int)WriteVarWord, (int)reg, (int)val, 0);   //ETHERNET CLIENT
        }//WriteRegister()


        //Variables used to transfer information between the MANAGED code and
        //the API
        static private int ReturnValue1, ReturnValue2;

        public static void RemoteUpdate(string strLocation)
        {

            //configure KEY-LOK to read from a file instead of its registers
            int iFunctionCodeMultiFeature = 21;
            // An empty string selects the dynamic update. Otherwise the path is copied to
            // unmanaged ANSI memory and its address is passed as the fourth argument. The buffer
            // must stay allocated until KTASK returns, so it is freed only after the call.
            if (strLocation == "")  //dynamic update
            {
                KTASK(iFunctionCodeMultiFeature, (int)0, 0, 0);
            }
            else                        //read from file on server
            {       //turn the string into a pointer to the ansi string 	 	
                System.IntPtr HmyNamePtr = System.IntPtr.Zero;
                HmyNamePtr = Marshal.StringToHGlobalAnsi(strLocation);
                int HmyNamePtrValue = HmyNamePtr.ToInt32();

                //Just pass the ptr to KEY-LOK.  The iWrapper Kernel knows to look for this 
                //and do the appropriate thing
                KTASK(iFunctionCodeMultiFeature, (int)(1357), 0, HmyNamePtrValue);								//load new code file (no data)		

                if (HmyNamePtr != System.IntPtr.Zero)
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(HmyNamePtr);
            }

            // ReturnValue1 is the signed low word left by KTASK, and 0 is reported as success.
            if (ReturnValue1 == 0)
                System.Windows.Forms.MessageBox.Show("The dongle has been updated.");
            else
                System.Windows.Forms.MessageBox.Show("Error processing Authorize.dat.  Use GetLastKeyError().");
        }//RemoteUpdate()


        public static void SetExpDate(string MonthValStr, string DayValStr, string YearValStr)
        {
            long lDateTemp2;
            int DateTemp, mvalue, dvalue, yvalue;
            int ib90 = 1990;
            mvalue = 0;
            int SetDateCommand = 0x0a;

            dvalue = 0;
            yvalue = 0;


            //Convert the number format
            try
            {
                // Non-numeric or zero input throws here. The catch below swallows it, so nothing
                // is sent and the caller is not told.
                mvalue = System.Convert.ToInt32(MonthValStr);
                if (mvalue == 0)
                    throw new System.Exception();

                dvalue = System.Convert.ToInt32(DayValStr);
                if (dvalue == 0)
                    throw new System.Exception();

                yvalue = System.Convert.ToInt32(YearValStr);
                if (yvalue == 0)
                    throw new System.Exception();

                // Packs the date into one word as (year - 1990) * 512 + month * 32 + day. Year
                // 2000, month 6, day 15 gives 5120 + 192 + 15 = 5327. Only zero is rejected, so
                // month must stay within 1..15 and day within 1..31, or they spill into the next
                // field.
                lDateTemp2 = ((yvalue - ib90) * 512) + (mvalue * 32) + dvalue;

                // Values above 32767 are wrapped into the signed 16-bit range. A year of 2054 or
                // later yields 32768 or more and becomes negative.
                if (lDateTemp2 > 32767)
                    lDateTemp2 = lDateTemp2 - (long)System.Math.Pow(2, 16);

                DateTemp = (int)lDateTemp2;

                KFUNC(SetDateCommand, 0, (int)DateTemp, 0);
                return;
            }
            catch
            {   //want to catch anything that goes wrong
            }
        }//SetExpDate()

        public static void CkExpDate()
        {
            string ostr;
            string bstr;
            int dvalue, mvalue, yvalue;
            int mtest, dtest, ytest;
            int ib90 = 1990;

            //.. get last date from key-lok
            KTASK(0x09, 0, 0, 0);

            // High-word values 0xFFFA to 0xFFFE are status codes. Any other value is the number of
            // days left, and ReturnValue1 then holds a date packed the way SetExpDate packs it.
            switch (ReturnValue2)
            {
                case 0xfffe:
                    System.Windows.Forms.MessageBox.Show("The lease associated with the use of this software has expired.");
                    break;
                case 0xfffd:
                    System.Windows.Forms.MessageBox.Show("WARNING: The system clock has been set back to an earlier date.");
                    break;
                case 0xfffC:
                    System.Windows.Forms.MessageBox.Show("The KEY-LOK has not been programmed with a lease expiration date.");
                    break;
                case 0xfffB:
                    System.Windows.Forms.MessageBox.Show("The programmed lease date is in the past.  Please reprogram with a future date.");
                    break;
                case 0xfffA:
                    System.Windows.Forms.MessageBox.Show("The 'last system date' stored in the KEY-LOK is corrupt.");
                    break;
                default:
                    //if you didn't get any errors returned then you can assume that everything is fine.  
                    //Calculate the number of days left on the clock and return a message box with that value 
                    dvalue = ReturnValue1;
                    // The days left are saved now because the second KTASK call below overwrites
                    // both return fields.
                    bstr = System.Convert.ToString(ReturnValue2);

                    // Reverses the packing: 5327 gives a year of 1990 + 10 = 2000, a month of
                    // (5327 & 0x1E0) / 32 = 6, and a day of 5327 & 0x1F = 15.
                    yvalue = (ib90 + (dvalue / 512));
                    mvalue = (dvalue & 0x1E0) / 32;   //      9   '&00001110/00000 '1E0
                    dvalue = (dvalue & 0x001F);


                    ostr = "The system reports the date as :" + System.Convert.ToString(mvalue) + "/" + System.Convert.ToString(dvalue) + "/" + System.Convert.ToString(yvalue) + ".\n\r";

                    //then get the next date to be expected from the dongle  
                    KTASK(0x08, 0, 0, 0);

                    dvalue = ReturnValue1;

                    ytest = (ib90 + (dvalue / 512));
                    mtest = (dvalue & 0x1E0) / 32;   //      9   '&00001110/00000 '1E0
                    dtest = (dvalue & 0x001F);

                    ostr = ostr + "The lease expiration date is    :" + System.Convert.ToString(mtest) + "/" + System.Convert.ToString(dtest) + "/" + System.Convert.ToString(ytest) + ".\n\r";
                    System.Windows.Forms.MessageBox.Show(ostr + "The software lease will expire in approximately " + System.Convert.ToString(bstr) + " days.");//show the user how long they have until the lease on the software expires
                    break;
            }//switch()
            return;
        }//CkExpDate()

        public static void KTASK(int Arg1, int Arg2, int Arg3, int Arg4)
        {
            long RetCode1;
            ulong RetCode;

            // Negative arguments are raised by 65536 to their unsigned 16-bit value, so -1 becomes
            // 65535.
            long iArg1 = Arg1;
            if (iArg1 < 0)
                iArg1 = iArg1 + (long)System.Math.Pow(2, 16);

            long iArg2 = Arg2;
            if (iArg2 < 0)
                iArg2 = iArg2 + (long)System.Math.Pow(2, 16);

            long iArg3 = Arg3;
            if (iArg3 < 0)
                iArg3 = iArg3 + (long)System.Math.Pow(2, 16);

            long iArg4 = Arg4;
            if (iArg4 < 0)
                iArg4 = iArg4 + (long)System.Math.Pow(2, 16);

            RetCode = KFUNC((int)iArg1, (int)iArg2, (int)iArg3, (int)iArg4);   //ETHERNET CLIENT

            // The low word goes to ReturnValue1 as a signed 16-bit value, and the high word goes
            // to ReturnValue2 unsigned. For 0x0003FFFE, the low word 65534 becomes -2 and
            // ReturnValue2 is 3.
            RetCode1 = ((long)RetCode % 65536);
            if (RetCode1 > 32767)
                RetCode1 = RetCode1 - 65536;
            if (RetCode1 < -32768)
                RetCode1 = RetCode1 + 65536;

            ReturnValue1 = (int)RetCode1;

            ReturnValue2 = (int)((long)RetCode / 65536);
            return;
        }//KTASK()
    }//Class keylok
}//Namespace
