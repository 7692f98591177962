using SharedClass;
using System.Collections.Generic;
using System.Management;

namespace BeldaFen
{
    public class SecurePermission
    {
        public SecurePermission()
        {
        }


        /// <summary>
        /// Fixed list of product identifiers, built once and shared by every instance.
        /// </summary>
        private static List<string> AllowDeviceProduct = new List<string>() {
            "BYNUC13PMBI5","BYNUC13PMBI7","BYNUC13NWHI5","BYNUC13NWHI7","BYNUC13NWBI5","BYNUC13NWBI7","0M5WNK"
        };


    }
}
