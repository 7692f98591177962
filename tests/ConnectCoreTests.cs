using ConnectCore;
using ConnectCore.TccpConnect;
using Makaretu.Dns;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PcConnection.Tests
{
    /// <summary>
    /// The phone's side of TCCP: the phone is the TCP server and speaks first.
    /// </summary>
    sealed class FakePhone : IDisposable
    {
        readonly TcpListener listener;
        TcpClient client;
        NetworkStream stream;

        public FakePhone(int port)
        {
            // Port 0 lets the OS choose a free port, which Port then reports; the tests that pass
            // 8613 need the client's fixed port.
            listener = new TcpListener(IPAddress.Loopback, port);
            // ReuseAddress lets the next test bind 8613 again right after the previous one stopped
            // its listener.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>
        /// True only while a connection waits unaccepted, so it shows whether anything reached this
        /// port at all.
        /// </summary>
        public bool Pending => listener.Pending();

        /// <summary>
        /// Accepts the given client's connection; a losing direct attempt of an earlier
        /// CreateConnectedClient may still have connected here, so others are closed.
        /// </summary>
        public void Accept(TccpSocketClient pc)
        {
            // The PC's local port is the remote port the phone sees, which is how the right socket
            // is picked out of several accepts.
            var pcPort = ((IPEndPoint)pc.GetTcpClient.Client.LocalEndPoint).Port;
            while (client == null)
            {
                var accept = listener.AcceptTcpClientAsync();
                Assert.True(accept.Wait(10000), "the PC did not connect");
                if (((IPEndPoint)accept.Result.Client.RemoteEndPoint).Port != pcPort)
                {
                    accept.Result.Dispose();
                    continue;
                }
                client = accept.Result;
            }
            stream = client.GetStream();
            // Every Read, ReadExactly and ClosedByPc on this stream throws after 10 s without
            // data, instead of hanging the test.
            stream.ReadTimeout = 10000;
        }

        /// <summary>
        /// Writes one frame; with piece above 0 it goes out in pieces of that many bytes with a pause
        /// between, as a frame split across TCP segments.
        /// </summary>
        public void Send(bool request, byte[] op, object json, int piece = 0)
        {
            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(json));
            // Fixed fields after the 9-byte header: a request has 14 (its operation in the first
            // 2), a response 18 (code, operation, two '%').
            int head = request ? 14 : 18;
            // Header, fixed fields, JSON and one trailing CRC byte; an empty JSON "{}" request
            // gives 9 + 14 + 2 + 1 = 26 bytes.
            var frame = new byte[9 + head + body.Length + 1];
            Encoding.ASCII.GetBytes(request ? "TCCP" : "%%%%").CopyTo(frame, 0);
            frame[4] = 1;
            // The length counts everything after the header, CRC included: 14 + 2 + 1 = 17 for
            // that request.
            BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(5), head + body.Length + 1);
            if (request)
            {
                op.CopyTo(frame, 9);
            }
            else
            {
                // Body bytes 0 to 3 hold the response code big-endian; the zero-filled array
                // supplies the high bytes, so this low byte alone makes 200.
                frame[12] = 0xC8;
                // Frame index 15 is body offset 6, where Read takes a response's operation.
                op.CopyTo(frame, 15);
                frame[17] = frame[18] = (byte)'%';
            }
            body.CopyTo(frame, 9 + head);
            // The CRC covers the fixed fields and JSON but not the magic, version or length.
            frame[^1] = Crc8(frame.AsSpan(9, head + body.Length));
            if (piece == 0)
            {
                stream.Write(frame);
                return;
            }
            // With piece 7 the first write ends inside the 4-byte length (bytes 5 to 8), so the PC
            // must reassemble the frame across reads.
            for (int at = 0; at < frame.Length; at += piece)
            {
                stream.Write(frame.AsSpan(at, Math.Min(piece, frame.Length - at)));
                Task.Delay(100).Wait();
            }
        }

        /// <summary>
        /// Reads one frame the PC wrote, checks its header, length, response code (200, big-endian like
        /// the length) and CRC, and gives its operation and JSON.
        /// </summary>
        public (byte[] Op, JToken Json) Read(bool request)
        {
            var header = ReadExactly(9);
            Assert.Equal(request ? "TCCP" : "%%%%", Encoding.ASCII.GetString(header, 0, 4));
            // Body is sized from this length, so the CRC is its last byte and the JSON ends one
            // byte before.
            int length = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(5));
            var body = ReadExactly(length);
            Assert.Equal(Crc8(body.AsSpan(0, length - 1)), body[length - 1]);
            // Request frames carry no code; only responses are checked for 200.
            Assert.True(request || BinaryPrimitives.ReadInt32BigEndian(body) == 200, "response code");
            int head = request ? 14 : 18;
            var text = Encoding.UTF8.GetString(body, head, length - 1 - head);
            // A frame with no JSON yields null rather than a parse error.
            return (request ? body[0..2] : body[6..8], text.Length == 0 ? null : JToken.Parse(text));
        }

        /// <summary>
        /// Abilities, one 09-11 exchange, then the device info with the phone's cast port.
        /// </summary>
        public void Greet(bool heartbeat)
        {
            var abilities = new List<object> { new { servicename = "com.meldaria.video", version = 0 } };
            if (heartbeat)
            {
                abilities.Add(new { servicename = "com.meldaria.heartbeat", version = 0 });
            }
            // Abilities come first from the phone; Read(false) then takes the PC's answer with its
            // own ability list.
            Send(true, Op(0x01), new { contents = abilities });
            var pcAbilities = Read(false);
            Assert.Equal(Op(0x01), pcAbilities.Op);
            // The PC is expected to announce heartbeat whatever the phone offers, so this holds in
            // every test.
            Assert.Contains(pcAbilities.Json["contents"], a => (string)a["servicename"] == "com.meldaria.heartbeat");
            Send(true, Op(0x11), new { time = 1 });
            Assert.True((bool)Read(false).Json["result"]);
            // Port 5555 is what the tests later expect in the result's Port, showing it comes from
            // this frame and not from the socket.
            Send(true, Op(0x05), new { port = 5555, deviceName = "Phone", brandName = "Acme" });
            Read(false);
        }

        /// <summary>
        /// A read of 0 bytes means the PC closed the socket; any byte it sends makes this false,
        /// and silence throws after the 10 s timeout.
        /// </summary>
        public bool ClosedByPc() => stream.Read(new byte[1]) == 0;

        public static byte[] Op(byte code) => new byte[] { 0x09, code };

        byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            stream.ReadExactly(buffer);
            return buffer;
        }

        /// <summary>
        /// CRC-8 with polynomial 0x07 and initial value 0, processed most significant bit first.
        /// </summary>
        static byte Crc8(ReadOnlySpan<byte> data)
        {
            byte crc = 0;
            foreach (var b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1);
                }
            }
            return crc;
        }

        public void Dispose()
        {
            client?.Dispose();
            listener.Stop();
        }
    }

    /// <summary>
    /// Answers mDNS queries for exactly "_tccp._tcp.local" as the phone does.
    /// </summary>
    sealed class FakeMdnsPhone : IDisposable
    {
        /// <summary>
        /// With duplicate filtering off, each repeated query of the PC's scan gets an answer rather
        /// than only the first.
        /// </summary>
        readonly MulticastService mdns = new MulticastService { IgnoreDuplicateMessages = false };

        public FakeMdnsPhone(string txt, int port)
        {
            mdns.QueryReceived += (s, e) =>
            {
                // Queries for any other service name are ignored, so a client looking elsewhere
                // never sees this phone.
                if (!e.Message.Questions.Any(q => q.Name.ToString() == "_tccp._tcp.local"))
                {
                    return;
                }
                var instance = new DomainName("meldaria_interconnect_service._tccp._tcp.local");
                var answer = e.Message.CreateResponse();
                // PTR names the instance, SRV gives the fake phone's port and a host name, TXT
                // carries the type string under test, and A maps that host name to loopback.
                answer.Answers.Add(new PTRRecord { Name = "_tccp._tcp.local", DomainName = instance });
                answer.Answers.Add(new SRVRecord { Name = instance, Target = "phone.local", Port = (ushort)port });
                answer.Answers.Add(new TXTRecord { Name = instance, Strings = new List<string> { txt } });
                answer.Answers.Add(new ARecord { Name = "phone.local", Address = IPAddress.Loopback });
                mdns.SendAnswer(answer, checkDuplicate: false);
            };
            mdns.Start();
        }

        public void Dispose() => mdns.Stop();
    }

    /// <summary>
    /// TCCP runs against a fake phone on 127.0.0.1; every CreateConnectedClient also starts the mDNS scan,
    /// so these run inside the README's network namespace. The tests share port 8613, so they run one by one.
    /// </summary>
    [Collection("Phone on 127.0.0.1:8613")]
    public class ConnectCoreTests
    {
        /// <summary>
        /// connectCheck 1 must give Succeed and 0 must not; piece 7 repeats the success case with
        /// the answer split into 7-byte writes.
        /// </summary>
        [Theory]
        [InlineData(1, true, 0)]
        [InlineData(0, false, 0)]
        [InlineData(1, true, 7)]
        public async Task PcAsksAndThePhoneAnswersConnectCheck(int connectCheck, bool succeed, int piece)
        {
            using var phone = new FakePhone(8613);
            var client = TccpSocket.CreateConnectedClient(ConnectTypes.QRConnect, "127.0.0.1", 5000);
            Assert.NotNull(client);
            var phoneSide = Task.Run(() =>
            {
                phone.Accept(client);
                phone.Greet(heartbeat: false);
                var request = phone.Read(true);
                Assert.Equal(FakePhone.Op(0x05), request.Op);
                Assert.Equal(Dns.GetHostName(), (string)request.Json["hostname"]);
                // piece 7: the answer arrives split inside its length, fixed fields and JSON.
                phone.Send(false, FakePhone.Op(0x05), new { connectCheck }, piece);
                // No heartbeat ability: the PC ends the session with the disconnect request.
                var disconnect = phone.Read(true);
                Assert.Equal(FakePhone.Op(0x08), disconnect.Op);
                phone.Send(false, FakePhone.Op(0x08), new { exit = true });
                Assert.True(phone.ClosedByPc());
            });

            // The cancel callback is asserted as called even on success, so it runs once the PC
            // ends the session after the answer.
            bool called = false;
            var result = client.ConnectionRequest(cancelCallbackAction: () => called = true);
            await phoneSide.WaitAsync(TimeSpan.FromSeconds(20));

            Assert.True(called);
            Assert.Equal("127.0.0.1", result.Ip);
            Assert.Equal(5555, result.Port);
            Assert.Equal("Phone", result.DeviceName);
            Assert.Equal("Acme", result.BrandName);
            // A refused check is only required not to be Succeed; the exact status is left open.
            if (succeed)
            {
                Assert.Equal(ConnectResultStatus.Succeed, result.ConnectStatus);
            }
            else
            {
                Assert.NotEqual(ConnectResultStatus.Succeed, result.ConnectStatus);
            }
        }

        [Theory]
        [InlineData(null, 1)]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public async Task PhoneAsksAndTheConsentReachesThePhone(bool? consent, int connectCheck)
        {
            using var phone = new FakePhone(8613);
            var client = TccpSocket.CreateConnectedClient(ConnectTypes.UsbShare, "127.0.0.1", 5000);
            Assert.NotNull(client);
            var phoneSide = Task.Run(() =>
            {
                phone.Accept(client);
                phone.Greet(heartbeat: false);
                phone.Send(true, FakePhone.Op(0x05), new { deviceName = "Phone", brandName = "Acme", mac = "AA:BB:CC:DD:EE:FF", isReset = true });
                var answer = phone.Read(false);
                Assert.Equal(FakePhone.Op(0x05), answer.Op);
                Assert.Equal(connectCheck, (int)answer.Json["connectCheck"]);
                // The phone ends the session; the PC answers and waits for it to close.
                phone.Send(true, FakePhone.Op(0x08), new { exit = true });
                Assert.Equal(FakePhone.Op(0x08), phone.Read(false).Op);
                phone.Dispose();
            });

            string askedMac = null;
            // Without a callback the PC consents by itself (connectCheck 1) and never exposes the
            // MAC to the caller.
            var result = consent == null
                ? client.ConnectionResponse()
                : client.ConnectionResponse(c =>
                {
                    // The MAC is captured only when the request carries isReset true, which every
                    // request of this test does.
                    askedMac = c.ConnectResult.IsReset ? c.ConnectResult.Mac : null;
                    return consent.Value;
                });
            await phoneSide.WaitAsync(TimeSpan.FromSeconds(20));

            Assert.Equal(connectCheck == 1 ? ConnectResultStatus.Succeed : ConnectResultStatus.Failed, result.ConnectStatus);
            Assert.Equal("AA:BB:CC:DD:EE:FF", result.Mac);
            Assert.Equal(consent == null ? null : "AA:BB:CC:DD:EE:FF", askedMac);
        }

        /// <summary>
        /// A phone request the PC cannot take in (here without isReset) ends the session unanswered
        /// and is not reported as a success.
        /// </summary>
        [Fact]
        public async Task PhoneRequestThePcCannotReadIsNotReportedAsSucceed()
        {
            using var phone = new FakePhone(8613);
            var client = TccpSocket.CreateConnectedClient(ConnectTypes.UsbShare, "127.0.0.1", 5000);
            Assert.NotNull(client);
            var phoneSide = Task.Run(() =>
            {
                phone.Accept(client);
                phone.Greet(heartbeat: false);
                phone.Send(true, FakePhone.Op(0x05), new { deviceName = "Phone", brandName = "Acme", mac = "AA:BB:CC:DD:EE:FF" });
                Assert.True(phone.ClosedByPc());
            });

            var result = client.ConnectionResponse();
            await phoneSide.WaitAsync(TimeSpan.FromSeconds(20));

            Assert.Equal(ConnectResultStatus.Failed, result.ConnectStatus);
        }

        [Fact]
        public async Task LongConnectionStaysOpenUntilDisconnectAgreementGetsThePhonesAnswer()
        {
            using var phone = new FakePhone(8613);
            var client = TccpSocket.CreateConnectedClient(ConnectTypes.BleToPhone, "127.0.0.1", 5000);
            Assert.NotNull(client);
            var phoneSide = Task.Run(() =>
            {
                phone.Accept(client);
                phone.Greet(heartbeat: true);
                phone.Read(true);
                phone.Send(false, FakePhone.Op(0x05), new { connectCheck = 1 });
                // With heartbeat the PC keeps the session: the next frame is the test's own disconnect.
                var disconnect = phone.Read(true);
                Assert.Equal(FakePhone.Op(0x08), disconnect.Op);
                Assert.True((bool)disconnect.Json["exit"]);
                // The phone waits 500 ms before answering, so a DisconnectAgreement that returned
                // without the answer would finish under the 400 ms bound.
                Task.Delay(500).Wait();
                phone.Send(false, FakePhone.Op(0x08), new { exit = true });
            });

            var result = client.ConnectionRequest(null, ConnectTypes.BleToPhone);
            Assert.Equal(ConnectResultStatus.Succeed, result.ConnectStatus);
            Assert.True(client.GetTcpClient.Connected);
            var watch = Stopwatch.StartNew();
            client.DisconnectAgreement();
            watch.Stop();
            client.Dispose();
            await phoneSide.WaitAsync(TimeSpan.FromSeconds(20));

            // The lower bound proves DisconnectAgreement waited for the delayed answer; the upper
            // bound allows for slow machines.
            Assert.InRange(watch.ElapsedMilliseconds, 400, 9000);
        }

        /// <summary>
        /// No address known: the client is found through the phone's mDNS answer (TXT type per connect
        /// type, SRV port, A record) and connects to that port; an answer of another type is ignored.
        /// </summary>
        [Theory]
        [InlineData(ConnectTypes.QRConnect, "type=8", true)]
        [InlineData(ConnectTypes.Gatt, "type=4", true)]
        [InlineData(ConnectTypes.Wireless, "type=2", true)]
        [InlineData(ConnectTypes.QRConnect, "type=2", false)]
        public void WithNoAddressThePhoneIsFoundThroughMdns(ConnectTypes connectType, string txt, bool found)
        {
            using var phone = new FakePhone(0);
            using var mdns = new FakeMdnsPhone(txt, phone.Port);

            // An empty address makes CreateConnectedClient search over mDNS; the shorter 2500 ms
            // limit keeps the not-found case brief.
            var client = TccpSocket.CreateConnectedClient(connectType, "", found ? 8000 : 2500);

            if (found)
            {
                Assert.NotNull(client);
                Assert.Equal(phone.Port, ((IPEndPoint)client.GetTcpClient.Client.RemoteEndPoint).Port);
                client.Dispose();
            }
            else
            {
                Assert.Null(client);
                // No pending connection shows that the PC rejected the answer of the wrong type
                // rather than connecting and dropping it.
                Assert.False(phone.Pending);
            }
        }
    }
}
