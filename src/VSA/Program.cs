using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace VSA
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Repeats the STA requirement where the attribute has not already set it (setting it
            // again on the running thread throws under Mono); the dialogs and image acquisition
            // used here run on a single-threaded apartment.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                Thread.CurrentThread.SetApartmentState(ApartmentState.STA);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The program runs only when the hardware key is present; otherwise it reports the
            // failure and exits without opening the main window.
            if (Controls.CheckForSecurityDevice())
            {
                Controls VSA_Controls;
                VSA_Controls = new Controls();
                // Read access must be authorised before the key's serial number can be read.
                keylokCSharpDemo.keylok.AuthorizeRead();
                VSA_Controls.SerialNumber = keylokCSharpDemo.keylok.ReadSerialNo();
                // A single existing file path on the command line is opened at start-up, as when a
                // data file is opened from the shell.
                if ((1 == args.Length) && (File.Exists(args[0])))
                {
                    VSA_Controls.OpenFile(args[0]);
                }
                Application.Run(VSA_Controls);
            }
            else
            {
                MessageBox.Show("Security device could not be found.\r\n\r\nThis software requires a hardware key lock.  If you do not have one, you may inquire at http://www.vendor.example.",
                    "Security Failure",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                Application.Exit();
            }
        }
    }

}
