/*
 * Gates the app on the machine's motherboard. CheckPermission queries WMI for the Product value of
 * each Win32_BaseBoard entry and compares it against a fixed allowlist.
 */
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
        /// Matches are exact and case-sensitive, because List.Contains uses default string
        /// equality.
        /// </summary>
        private static List<string> AllowDeviceProduct = new List<string>() {
            "BYNUC13PMBI5","BYNUC13PMBI7","BYNUC13NWHI5","BYNUC13NWHI7","BYNUC13NWBI5","BYNUC13NWBI7","0M5WNK"
        };

        /// <summary>
        /// True only when WMI reports a baseboard product on the list; any WMI failure answers false.
        /// </summary>
        public static bool CheckPermission()
        {
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT Product FROM Win32_BaseBoard");
                foreach (var board in searcher.Get())
                {
                    // Null Product values are skipped, and surrounding whitespace is trimmed
                    // before comparing.
                    var product = board["Product"]?.ToString()?.Trim();
                    if (product != null && AllowDeviceProduct.Contains(product))
                        return true;
                }
                // Reached when no board matched, including when WMI returns no boards at all.
                Log.Error("Board product not allowed.");
            }
            catch (System.Exception ex)
            {
                Log.Error("CheckPermission", ex);
            }
            return false;
        }


    }
}
