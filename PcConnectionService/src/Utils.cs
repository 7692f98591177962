/*
 * Static helpers for detecting and launching the PcConnection client, rate-limiting its
 * low-privilege launch, and choosing Wi-Fi Direct group owner channels through nfbdWireless.dll.
 * GetP2PChannel and NfbdConfigGoChannel first call NfbdWirelessInit. That method runs the native
 * init once, caches whether it returned 0, and makes later calls reuse the answer, including a
 * failure. GetP2PChannel reports the group owner's current channel. NfbdConfigGoChannel picks the
 * group owner's preferred channels from the station channel that NativeWifi reports.
 */
using PcConnectionService.P2P;
using SharedClass;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace PcConnectionService
{
    static class Utils
    {
        /// <summary>
        /// Any process named PcConnection counts as the client running.
        /// </summary>
        public static bool CheckClientState()
        {
            var pss = Process.GetProcessesByName("PcConnection");
            if (pss.Length == 0)
            {
                return false;
            }
            return true;
        }
        public static void OpenClient(string args = "1")
        {
            try
            {
                if (!Utils.CheckClientState())
                {
                    // When elevated, the client is launched through RequestStartWithLowPrivileges
                    // first. It is started directly from this process only if that call returns
                    // false, i.e. within 3 s of a previous attempt.
                    if (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))//管理员模式
                    {
                        //低权限启动，防止窗口id被修改
                        if (RequestStartWithLowPrivileges())
                        {

                        }
                        else
                        {
                            //以管理员启动
                            Process.Start("PcConnection.exe", args);
                        }
                    }
                    else
                    {//以非管理员启动
                        Process.Start("PcConnection.exe", args);
                    }
                    //等待1s，过了1s还不行无能为力了
                    Thread.Sleep(1000);
                }

            }
            catch (Exception ex)
            {
                SharedClass.Log.Info("打开客户端出错:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the group owner channel when it is 1–13 or 36–165, else 0; failed native init
        /// also gives 0. E.g. a native reply of 14 yields 0, and 149 yields 149.
        /// </summary>
        public static int GetP2PChannel()
        {
            int channel = 0;
            if (NfbdWirelessInit())
            {
                // 查询GO的channel
                byte chann = fnNfbdQueryGoChannel();
                bool b2gChannCondition = 1 <= chann && chann <= 13;
                bool b5gChannCondition = 36 <= chann && chann <= 165;// Ch165(5.825GHz)
                if (b2gChannCondition || b5gChannCondition)
                {
                    // GO的channel非IDLE_CHANNEL；record GO的channel，使用完GO，resume原channel
                    channel = chann;
                }
            }
            return channel;
        }

        /// <summary>
        /// Starts PcConnection.exe from the current directory by passing its path to Explorer.exe,
        /// so this process does not launch it directly.
        /// </summary>
        public static bool RequestStartWithLowPrivileges()
        {
            // E.g. a call 2 s after the last attempt returns false. One 5 s later tries to launch
            // and returns true even if Process.Start throws.
            if (GetLastLowPrivilegesStartTimeInterval() < 3) { return false; }//防止触发频率太快
            // The timestamp is set before launching, so a failed attempt also opens the 3-second
            // window.
            lastLowPrivilegesStartTime = DateTime.Now;
            try
            {
                Process.Start("Explorer.exe", Path.Combine(System.Environment.CurrentDirectory, "PcConnection.exe"));
            }
            catch { }
            return true;
        }
        /// <summary>
        /// MinValue makes the first interval huge, so the first request always passes the 3-second
        /// check.
        /// </summary>
        static DateTime lastLowPrivilegesStartTime = DateTime.MinValue;
        public static double GetLastLowPrivilegesStartTimeInterval()
        {
            return (DateTime.Now - lastLowPrivilegesStartTime).TotalSeconds;
        }


        /// <summary>
        /// Returns 5 when a 5 GHz station channel was handed to the driver, otherwise 0, also when
        /// native init fails.
        /// </summary>
        public static int NfbdConfigGoChannel()
        {
            if (NfbdWirelessInit())
            {
                // 调用wifiSetGoPreferedChannel
                return wifiSetGoPreferedChannel();
            }
            return 0;
        }
        #region nfbd



        /// <summary>
        /// Null means init not yet tried. After the first call it holds true or false for the rest
        /// of the process.
        /// </summary>
        static bool? nfbdWirelessInitResult = null;
        private static bool NfbdWirelessInit()
        {
            if (nfbdWirelessInitResult == null)
            {
                try
                {
                    Log.Info($"Get fnNfbdWirelessInit result");
                    int initResult = fnNfbdWirelessInit();
                    // The native init reports success with 0. Any other code, or an exception such
                    // as the DLL failing to load, caches false.
                    nfbdWirelessInitResult = initResult == 0;
                    Log.Info($"fnNfbdWirelessInit() = " + initResult.ToString());
                }
                catch (Exception ex)
                {
                    nfbdWirelessInitResult = false;
                }
            }
            return nfbdWirelessInitResult == true;
        }

        private static int wifiSetGoPreferedChannel()
        {
            int result = 0;
            Log.Info("P2P.NativeWifi.GetCurrentNetworkChannel()");
            // Only the first reported channel is used.
            var wirelessChannel = NativeWifi.GetCurrentNetworkChannel();
            Log.Info("P2P.NativeWifi.GetCurrentNetworkChannel() end");
            if (wirelessChannel.Count() > 0)
            {
                byte chann = (byte)wirelessChannel.ElementAt(0);
                // A 5 GHz station channel becomes the only group owner channel offered; e.g.
                // station on 149 gives the list {149}.
                if (36 <= chann && chann <= 165) // 5G[36,165]
                {
                    byte[] chList = { chann };
                    byte res = fnNfbdConfigGoChannel(1, chList, 1);
                    result = 5;
                    Log.Info($"STA channel is: 5G   result:" + res.ToString());
                }
                else if (1 <= chann && chann <= 14) // 2.4G[1,14]
                {
                    // For a 2.4 GHz station, the group owner is offered eight fixed 5 GHz
                    // channels, and result stays 0.
                    byte[] chList = { 36, 40, 44, 48, 149, 153, 157, 161 };
                    byte res = fnNfbdConfigGoChannel(1, chList, 8);
                    Log.Info($"STA channel is: 2.4G   result:" + res.ToString());
                }
                else
                {
                    // Out-of-range channels pass no list at all: null with length 0.
                    byte res = fnNfbdConfigGoChannel(1, null, 0);
                    Log.Info($"STA channel is: Invalid   result:" + res.ToString());
                }
            }
            else
            {
                // With no station channel reported, the same eight 5 GHz channels as the 2.4 GHz
                // case are offered.
                byte[] chList = { 36, 40, 44, 48, 149, 153, 157, 161 };
                fnNfbdConfigGoChannel(1, chList, 8);
                Log.Info("set GO channel 5G band in fixed range for 2.4G STA ");
            }

            return result;

        }
        /// <summary>
        /// Cdecl exports. The byte array is marshalled as a pointer, so its element count must be
        /// passed separately in arrayLen.
        /// </summary>
        [DllImport("nfbdWireless.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fnNfbdWirelessInit")]
        public static extern int fnNfbdWirelessInit();

        [DllImport("nfbdWireless.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fnNfbdQueryGoChannel")]
        public static extern byte fnNfbdQueryGoChannel();

        [DllImport("nfbdWireless.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fnNfbdConfigGoChannel")]
        public static extern byte fnNfbdConfigGoChannel(byte band, byte[] chanlist, byte arrayLen);


        #endregion

        /// <summary>
        /// Returns 1 when the first station channel is 36–165 and 0 otherwise, including with no
        /// channel; it makes no native call.
        /// </summary>
        public static int GetNewChannelModel()
        {
            int result = 0;
            var wirelessChannel = NativeWifi.GetCurrentNetworkChannel();
            if (wirelessChannel.Count() > 0)
            {
                byte chann = (byte)wirelessChannel.ElementAt(0);
                if (36 <= chann && chann <= 165) // 5G[36,165]
                {
                    result = 1;
                }

            }
            return result;
        }
    }
}
