/*
 * Opens a TCP connection to a peer for a given connection type and wraps it in a TccpSocketClient.
 * CreateConnectedClient runs two attempts at once under one cancellation token: a direct connect
 * on port 8613 to a known or discovered IP, and an mDNS scan that connects to whatever address and
 * port NsdScanner reports. The winning attempt's client is returned and the other attempt is
 * cancelled; null means neither succeeded within the timeout. GetTccpConnect makes a single
 * connection to an address that has already been scanned.
 */
using SharedClass;
using SharedClass.RPC;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace ConnectCore.TccpConnect
{
    public class TccpSocket
    {
        /// <summary>
        /// Blocks the caller for up to timeout milliseconds (default 9000); the first attempt to
        /// finish without a fault wins and the other is cancelled.
        /// </summary>
        public static TccpSocketClient CreateConnectedClient(ConnectTypes connectType, string ip, int timeout = 9000)
        {
            Log.Info("连接开始:" + connectType.ToString());
            // One token stops both polling loops. It is checked only between attempts, so a
            // Connect call already in progress is not interrupted.
            var tokenSource = new CancellationTokenSource();

            var task = new Task<TccpSocketClient>[]
            {
                DirectConnectAsync(connectType,ip,tokenSource.Token),
                NsdScanConnect(tokenSource.Token,connectType),
            };

            var watch = Stopwatch.StartNew();
            // WaitAny returns the index of the first task to finish, faulted or not, or -1 when
            // the timeout passes first.
            var index = Task.WaitAny(task, timeout);

            // A faulted attempt does not win; the other one goes on for the rest of the timeout.
            if (index != -1 && task[index].IsFaulted)
            {
                Log.Error(task[index].Exception);
                // Waits for the other task for the time left; for example, a timeout of 9000 and a
                // fault at 2000 ms leave 7000 ms. If the other task finishes, index switches to
                // it, and a fault there is caught by the check below; otherwise index becomes -1.
                index = Task.WaitAny(new[] { task[1 - index] }, Math.Max(0, timeout - (int)watch.ElapsedMilliseconds)) == 0 ? 1 - index : -1;
            }

            // Cancels the losing attempt; a client it still connects is disposed once it returns.
            tokenSource.Cancel();
            // When index is -1, both tasks count as losers.
            foreach (var loser in task.Where((t, i) => i != index))
            {
                loser.ContinueWith(t => t.Result?.Dispose(), TaskContinuationOptions.OnlyOnRanToCompletion);
            }

            if ((index == 0 || index == 1) && !task[index].IsFaulted)
            {
                // The task has already completed here, so Result returns without blocking.
                return task[index].Result;
            }
            else
            {
                Log.Error("建立Socket连接超时!");
                return null;
            }
        }

        static async Task<TccpSocketClient> DirectConnectAsync(ConnectTypes connectType, string ip, CancellationToken token)
        {
            // Polls every 100 ms. While no IP is known, each pass only tries to find one and
            // leaves connecting to the next pass.
            while (!token.IsCancellationRequested)
            {
                await Task.Delay(100);
                if (string.IsNullOrWhiteSpace(ip))
                {
                    //不提供ip的情况
                    if (connectType == ConnectTypes.UsbShare)
                    {
                        var network = NetworkInterface.GetAllNetworkInterfaces();
                        foreach (var item in network)
                        {
                            // For USB sharing, the gateway of an active interface with this
                            // description is taken as the peer. If there are several gateways, the
                            // last one read is kept.
                            if (item.Description.Contains("Remote NDIS based Internet Sharing Device") && item.OperationalStatus == OperationalStatus.Up)
                            {
                                var addresses = item.GetIPProperties().GatewayAddresses;
                                foreach (var ad in addresses)
                                {
                                    ip = ad.Address.ToString();
                                }
                            }
                        }
                    }
                    else
                    {
                        //尝试获取

                        var wifiDirectClient = RpcService.Instance.GetRpcService<IServerRpc>().GetWiFiDirectClient();
                        if (wifiDirectClient != null)
                        {
                            if (wifiDirectClient.Ip != null)
                            {
                                ip = wifiDirectClient.Ip;
                            }
                        }
                    }
                    continue;
                }

                var tcpClient = new TcpClient();

                try
                {
                    // The port is fixed. Connect blocks the thread, and a failed attempt is
                    // retried on the next pass with the same IP.
                    tcpClient.Connect(ip, 8613);
                    return new TccpSocketClient(tcpClient, ip, connectType);
                }
                catch
                {
                    tcpClient.Dispose();
                }
            }

            return null;
        }

        private static async Task<TccpSocketClient> NsdScanConnect(CancellationToken token, ConnectTypes _type)
        {
            NsdScanner nsdScan = new NsdScanner(_type);
            NsdScanResult nsdScanResult = null;
            while (!token.IsCancellationRequested)
            {
                // Each pass takes at least 600 ms: this delay plus the 300 ms wait inside
                // QueryAsync.
                await Task.Delay(300);
                if (nsdScanResult == null)
                {
                    // Once a result is found it is kept, and the same address is retried on each
                    // pass until a connect succeeds or the token is cancelled.
                    nsdScanResult = await nsdScan.QueryAsync();
                }

                if (nsdScanResult != null)
                {
                    var tcpClient = new TcpClient();
                    try
                    {
                        tcpClient.Connect(nsdScanResult.Ip, nsdScanResult.Port);
                        // The scanner is disposed both on success and on cancellation, so its
                        // multicast listener is released either way.
                        nsdScan.Dispose();
                        return new TccpSocketClient(tcpClient, nsdScanResult.Ip, _type);
                    }
                    catch
                    {
                        tcpClient.Dispose();
                    }
                }
            }

            nsdScan.Dispose();
            return null;
        }

        public static TccpSocketClient GetTccpConnect(NsdScanResult nsdScanResult)
        {
            // Makes a single attempt and labels the client QRConnect whatever the source of the
            // result. A null argument or a failed connect returns null, because both throw inside
            // the try.
            var tcpClient = new TcpClient();
            try
            {
                tcpClient.Connect(nsdScanResult.Ip, nsdScanResult.Port);
                return new TccpSocketClient(tcpClient, nsdScanResult.Ip, ConnectTypes.QRConnect);
            }
            catch (Exception)
            {
                tcpClient.Dispose();
            }
            return null;
        }
    }

    public class NsdScanResult
    {
        public string Ip { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// 已经作废
    /// </summary>
    public class NsdScan
    {
        const string KeyName = "type=";
        public const string PhoneToPC = KeyName + "2";
        public const string PcToPhone = KeyName + "4";
        public const string ScanQR = KeyName + "8";
        public const string UsbShare = KeyName + "16";
    }
}
