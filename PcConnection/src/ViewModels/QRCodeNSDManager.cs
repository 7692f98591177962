/*
 * Finds TCCP peers on the local network over mDNS. A timer queries "_tccp._tcp.local" once a
 * second. Each answer that names the interconnect service, carries the TXT value "type=8", and has
 * an SRV port and an IPv4 address is passed to NsdScanSuccessful. Discovery starts in the
 * constructor and Dispose stops it.
 */
using Makaretu.Dns;
using SharedClass;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using ConnectCore.TccpConnect;
using ConnectCore;

namespace PcConnection.ViewModels
{
    public class QRCodeNSDManager : IDisposable
    {
        private MulticastService mdns;
        private ServiceDiscovery sd;
        private System.Threading.Timer timer;
        /// <summary>
        /// Answers that arrive while NsdScanSuccessful is running are dropped.
        /// </summary>
        private bool isConnection = false;
        public Action<NsdScanResult> NsdScanSuccessful { get; set; }

        public QRCodeNSDManager()
        {
            Start();
        }

        private void OnTimer(object o)
        {
            try
            {
                // Query errors are swallowed so the timer keeps firing.
                sd?.QueryServiceInstances("_tccp._tcp.local");
            }
            catch { }
        }

        private void Start()
        {
            // A second call returns once discovery already exists.
            if (sd != null)
            {
                return;
            }
            mdns = new MulticastService();
            sd = new ServiceDiscovery(mdns);
            sd.ServiceInstanceDiscovered += (s, e) =>
            {
            };
            mdns.AnswerReceived += Mdns_AnswerReceived;
            // The first query goes out after one second, then one every second.
            timer = new System.Threading.Timer(OnTimer, null, 1000, 1000);
            try
            {
                // A failed start is only logged; the timer keeps running and its errors are caught
                // in OnTimer.
                mdns.Start();
            }
            catch (Exception e)
            {
                Log.Error("[Exception]QR NSD Start :" + e.Message);
            }
        }
        private void Mdns_AnswerReceived(object sender, MessageEventArgs e)
        {
            if (isConnection) return;
            //非互联服务
            if (e.Message.Answers.All(w => !w.Name.ToString().Contains("meldaria_interconnect_service"))) return;
            // Only the first string of the first TXT record is checked, and it must equal "type=8"
            // exactly.
            string? txt = e.Message.Answers.OfType<TXTRecord>()?.FirstOrDefault()?.Strings.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(txt)) return;
            if ("type=8" != txt) return;
            ushort? port = e.Message.Answers.OfType<SRVRecord>()?.FirstOrDefault()?.Port;
            string? ip = null;
            // The first IPv4 address wins; IPv6 records are skipped.
            foreach (var answer in e.Message.Answers.OfType<AddressRecord>())
            {
                if (answer.Address?.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    ip = answer.Address?.ToString();
                    break;
                }
            }
            // A missing SRV port makes the comparison false, so no result is raised.
            if (!string.IsNullOrWhiteSpace(ip) && port > 0)
            {
                var result = new NsdScanResult
                {
                    Ip = ip,
                    Port = port.Value
                };
                isConnection = true;
                NsdScanSuccessful?.Invoke(result);
                isConnection = false;
            }
        }

        public void Dispose()
        {
            sd?.Dispose();
            mdns?.Stop();
            sd = null;
            mdns = null;
            // The timer is disposed last; a tick already under way sees sd as null and does
            // nothing.
            timer?.Dispose();
        }
    }
}
