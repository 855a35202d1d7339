using DeviceId;

namespace Solsavio
{
    partial class ProductActivation
    {
        /// <summary>
        /// Identifies this machine to the licence server, from its name, user and operating system.
        /// </summary>
        public static string machineId()
        {
            return new DeviceIdBuilder().AddMachineName().AddUserName().AddOsVersion().ToString();
        }
    }
}
