/*
 * Looks for peers that advertise the _tccp._tcp service over multicast DNS, and captures the
 * address and port of the first one whose TXT record matches the requested connection type. The
 * constructor picks the expected TXT string and starts the multicast listener. QueryAsync sends a
 * query, waits briefly, and returns whatever the answer handler has stored in the shared
 * nsdScanResult field. Dispose stops the listener and must come last, since QueryAsync then has no
 * discovery object to use.
 */
using Makaretu.Dns;
using SharedClass;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ConnectCore.TccpConnect
{
    class NsdScanner
    {
        /// <summary>
        /// These TXT strings are compared verbatim against the first string of an answer's TXT
        /// record; for example, PhoneToPC is "type=2".
        /// </summary>
        const string KeyName = "type=";
        public const string PhoneToPC = KeyName + "2";
        public const string PcToPhone = KeyName + "4";
        public const string ScanQR = KeyName + "8";
        public const string UsbShare = KeyName + "16";

        string scanType;
        MulticastService mdns;
        ServiceDiscovery sd;
        NsdScanResult nsdScanResult;
        public NsdScanner(ConnectTypes connectType)
        {
            // A connection type outside these four cases leaves scanType null. A blank TXT string
            // is rejected before the comparison, so no answer can match in that case.
            switch (connectType)
            {
                case ConnectTypes.BleToPc:
                    this.scanType = PhoneToPC;
                    break;
                case ConnectTypes.BleToPhone:
                    this.scanType = PcToPhone;
                    break;
                case ConnectTypes.QRConnect:
                    this.scanType = ScanQR;
                    break;
                case ConnectTypes.UsbShare:
                    this.scanType = UsbShare;
                    break;
            }
            InitNSD();
        }

        private void InitNSD()
        {
            // This guard makes repeated calls create only one listener.
            if (this.sd != null)
            {
                return;
            }
            this.mdns = new MulticastService();
            this.sd = new ServiceDiscovery(this.mdns);
            sd.ServiceInstanceDiscovered += (s, e) =>
            {
            };
            this.mdns.AnswerReceived += Mdns_AnswerReceived;
            try
            {
                this.mdns.Start();
            }
            catch (Exception s)
            {

            }
        }

        public async Task<NsdScanResult> QueryAsync()
        {
            // Sending the query does not wait for replies. The 300 ms delay is the window in which
            // answers can set nsdScanResult; if nothing matched in time, null is returned.
            this.sd.QueryServiceInstances("_tccp._tcp");
            await Task.Delay(300);
            return this.nsdScanResult;
        }



        private void Mdns_AnswerReceived(object sender, MessageEventArgs e)
        {
            // The first accepted answer sticks: later answers are ignored, and later QueryAsync
            // calls return the same result.
            if (nsdScanResult != null)
            {
                return;
            }

            // A message is considered only if at least one answer's name contains the service
            // marker text.
            if (e.Message.Answers.All(w => !w.Name.ToString().Contains("meldaria_interconnect_service")))
            {
                return;
            }

            var txtRecord = e.Message.Answers.OfType<TXTRecord>()?.FirstOrDefault();

            var txt = txtRecord?.Strings?.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(txt))
            {
                return;
            }

            if (txt != scanType)
            {
                return;
            }






            // Port and address come from the first SRV record and the first address record in the
            // same message. A missing SRV record gives a null port, which fails the port > 0 test,
            // so no result is stored.
            var port = e.Message.Answers.OfType<SRVRecord>()?.FirstOrDefault()?.Port;

            var ip = e.Message.Answers.OfType<AddressRecord>()?.FirstOrDefault()?.Address?.ToString();

            if (!string.IsNullOrWhiteSpace(ip))
            {
                if (port > 0)
                {
                    nsdScanResult = new NsdScanResult()
                    {
                        Ip = ip,
                        Port = port.Value
                    };
                }
            }
        }

        public void Dispose()
        {
            this.sd?.Dispose();
            this.mdns?.Stop();
            this.sd = null;
            this.mdns = null;
        }
    }
}
