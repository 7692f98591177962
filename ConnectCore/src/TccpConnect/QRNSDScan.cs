/*
 * Discovers TCCP peers on the local network using multicast DNS. The constructor starts a
 * multicast service and a timer that queries "_tccp._tcp.local" each second, starting one second
 * after construction. Each received answer is filtered by record name and TXT content, and one
 * that also carries an address and a positive port is reported through NsdScanSuccessful. Dispose
 * stops the service and the timer.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Makaretu.Dns;
using ConnectCore.TccpConnect;

namespace ConnectCore.TccpConnect
{
	public class QRNSDScan : IDisposable
	{
		MulticastService mdns;
		ServiceDiscovery sd;
		
		public Action<NsdScanResult> NsdScanSuccessful { get; set; }
		
		Timer timer;
		public QRNSDScan()
		{
			Start();
		}

		void OnTimer(object o) 
		{
			try
			{
				// Query failures are swallowed so the timer callback never throws.
				sd?.QueryServiceInstances("_tccp._tcp.local");
			}
			catch
			{
			}
		}

		void Start()
		{
			// Prevents a second service and timer being created if discovery is already running.
			if (sd != null)
				{
					return;
				}
				mdns = new MulticastService();
				sd = new ServiceDiscovery(mdns);
				sd.ServiceInstanceDiscovered += (s, e) =>
				{
				};
				mdns.AnswerReceived+= Mdns_AnswerReceived;
				timer = new Timer(OnTimer, null, 1000, 1000);

				try
				{
					mdns.Start();
				}
				catch (System.Exception)
				{
				}
				
			
		}
		
		private void Mdns_AnswerReceived(object sender, MessageEventArgs e)
		{
			if(e.Message.Answers.All(n=>!n.Name.ToString().Contains("meldaria_interconnect_service")))return;
			
			var txtRecord = e.Message.Answers.OfType<TXTRecord>()?.FirstOrDefault();
			var txt = txtRecord?.Strings?.FirstOrDefault();
			
			if (string.IsNullOrWhiteSpace(txt))
				return;

			
			// Only the first string of the first TXT record is compared, and it must match
			// exactly.
			if ("type=8" != txt)
				return;

			var port = e.Message.Answers.OfType<SRVRecord>()?.FirstOrDefault()?.Port;

			var ipAddress = e.Message.Answers.OfType<AddressRecord>()?.FirstOrDefault()?.Address?.ToString();
			
			if (!string.IsNullOrWhiteSpace(ipAddress))
			{
				// A missing SRV record leaves port null, which fails this comparison, so nothing
				// is reported.
				if (port > 0)
				{
					NsdScanSuccessful?.Invoke(new NsdScanResult()
					{
						Ip = ipAddress,
						Port = (ushort)port
					});
				}
			}
		}

		public void Dispose()
		{
			sd?.Dispose();
			mdns?.Stop();
			sd = null;
			mdns = null;
			// A tick that fires after sd is cleared does nothing, because the query call is
			// null-conditional.
			timer?.Dispose();
		}
	}
}
