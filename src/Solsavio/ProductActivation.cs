/*
 * Checks a license key online for this machine and allows a count of failed checks before
 * reporting the product unlicensed; both web calls share the static Countdown through
 * countDownCheck.
 */
using DeviceId;
using System;
using System.IO;
using System.Net;


namespace Solsavio
{
    partial class ProductActivation
    {
        /// <summary>
        /// Remaining grace checks, shared by all callers; zero until the first valid reply.
        /// </summary>
        public static int Countdown = 0;
        public static int LIMIT = 5;

        /// <summary>
        /// A "valid" reply refills Countdown to LIMIT; any other value spends one unit, so after
        /// one valid reply five further failures return true and the sixth returns false.
        /// </summary>
        public static bool countDownCheck(string valid)
        {
            if (valid == "valid")
            {
                Countdown = LIMIT;
                return true;
            }

            if (Countdown > 0)
            {
                Countdown--;
                return true;
            }
            return false;
        }

        public static bool revokeLicense(string license)
        {
            string machine = machineId();
            string url = "https://licensing.example/product-activation/revoke_license.php?machine=" + Uri.EscapeDataString(machine ?? "") + "&license=" + Uri.EscapeDataString(license ?? "");
            WebClient client = new WebClient();
            StreamReader reader = new StreamReader(client.OpenRead(url));
            Countdown = 0; // force the program to check the license status
            return true;
        }

        public static bool productIsLicensed(string license)
        {
            try
            {
                string machine = machineId();
                string url = "https://licensing.example/product-activation/?machine=" + Uri.EscapeDataString(machine ?? "") + "&license=" + Uri.EscapeDataString(license ?? "");
                WebClient client = new WebClient();
                StreamReader reader = new StreamReader(client.OpenRead(url));
                // Trimming and lowercasing let a reply such as " Valid\n" match "valid".
                string installState = reader.ReadToEnd().Trim().ToLower();
                return countDownCheck(installState);
            }
            catch (Exception)
            {
                // Network or read errors count as a failed check and spend one unit of grace.
                return countDownCheck("INVALID");
            }
        }
    }
}
