/*
 * Turns hotspot routing on and off by writing and running batch files in the application's base
 * directory. TurnOnHotspot deletes the network.gw marker and validates the IP. It then writes
 * SetGW.bat to call setGW8.exe with that IP and the marker path, runs it and the existing
 * setroute.bat, and polls up to about ten seconds for the marker to appear. TurnOffHotspot writes
 * and runs a batch file that renews the IP configuration. Each batch run blocks until its process
 * exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using WelnoTor.Util;

namespace WelnoTor.RootServiceSrc.WLS.Implement
{
    public class HotspotManager : IHotspotManager
    {
        /// <summary>
        /// Passed to setGW8.exe as its last argument; TurnOnHotspot succeeds only once this file
        /// exists.
        /// </summary>
        private readonly string NetworkFilePath = AppDomain.CurrentDomain.BaseDirectory + "network.gw";
        private readonly string SetGwBatFilePath = AppDomain.CurrentDomain.BaseDirectory + "SetGW.bat";
        private readonly string SetResetIpBatFilePath = AppDomain.CurrentDomain.BaseDirectory + "SetReSetIP.bat";
        private readonly string SetrouteBatFilePath = AppDomain.CurrentDomain.BaseDirectory + "setroute.bat";
        public bool TurnOffHotspot()
        {
            return SetSharingClosed();
        }

        public bool TurnOnHotspot(string ip)
        {
            bool returnValue = false;
            // Deleting the marker first means a file left over from an earlier run cannot satisfy
            // WaitForFile.
            DeleteFileIfExists(NetworkFilePath);
            returnValue = SetSharingOpen(ip);
            if (returnValue)
            {
                returnValue = WaitForFile(NetworkFilePath);
            }

            return returnValue;
        }

        private void DeleteFileIfExists(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        private bool SetSharingOpen(string ip)
        {
            if (ip.Equals(""))
            {
                LogUtil.logger.Error($"Phone IP 为空 无法开启");
                return false;
            }
            IPAddress address;
            // Rejecting any '%' excludes IPv6 zone suffixes such as fe80::1%3, which TryParse
            // would otherwise accept.
            if (!IPAddress.TryParse(ip, out address) || ip.IndexOf('%') >= 0)
            {
                LogUtil.logger.Error($"Phone IP 无效 无法开启");
                return false;
            }
            try
            {
                // 这里使用之前创建的临时文件名来写入命令
                File.WriteAllText(SetGwBatFilePath, "@echo \n setGW8.exe 8 " + ip + "  \"" + NetworkFilePath + "\"");
                // RunBat waits for each process, so setroute.bat starts only after SetGW.bat has
                // exited. True means both ran to exit; their exit codes are not read.
                RunBat(SetGwBatFilePath);
                RunBat(SetrouteBatFilePath);
                return true;
            }
            catch (Exception e)
            {
                LogUtil.logger.Error($"SetGW.bat Error! " + e);
                return false;
            }
        }

        private bool SetSharingClosed()
        {
            try
            {
                // The batch file is rewritten on every call; any failure to write or start it is
                // logged and returns false.
                File.WriteAllText(SetResetIpBatFilePath, "@echo \n ipconfig /renew");
                RunBat(SetResetIpBatFilePath);
                return true;
            }
            catch (Exception e)
            {
                LogUtil.logger.Error($"SetReSetIP.bat Error!" + e);
                return false;
            }
        }

        private bool WaitForFile(string filePath)
        {
            // Twenty tries at 500 ms each give about 10 seconds. A marker that appears after 3
            // seconds costs six sleeps, and a file already present returns true without sleeping.
            int triesLeft = 20;
            while (!File.Exists(filePath))
            {
                triesLeft--;
                Thread.Sleep(500);
                if (triesLeft <= 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void RunBat(string batPath)
        {
            Process newP = new Process();
            //设置文件扩展名
            FileInfo fi = new FileInfo(batPath);
            // Running in the batch file's own directory lets relative names inside it, such as
            // setGW8.exe, resolve against the base directory.
            newP.StartInfo.WorkingDirectory = fi.Directory.FullName;
            //设置文件名
            newP.StartInfo.FileName = batPath;
            //设置是否使用操作系统shell启动
            newP.StartInfo.CreateNoWindow = false;
            newP.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            //启动程序
            newP.Start();
            //等待进程结束
            newP.WaitForExit();
            //释放进程句柄
            newP.Dispose();
        }
    }
}
