/*
 * Tests RpcService calls through IServerRpc, ICastRpc and IAppRpc proxies. FakeServerCallee is a
 * lazily built singleton that registers itself as the IServerRpc callee, so tests reach it only
 * through RpcService's proxy and then check its fields. One test raises a NamedPipeServerStream as
 * the IAppRpc side and speaks a frame by hand: a two-byte big-endian length, then a UTF-16 JSON
 * body naming the method and its data.
 */
using SharedClass;
using SharedClass.ProcessCallShared.Models;
using SharedClass.RPC;
using SharedClass.RpcModels;
using System.Diagnostics;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PcConnection.Tests
{
    /// <summary>
    /// The server side of IServerRpc, as PcConnectionService's ServerRpcProxy registers it.
    /// </summary>
    public class FakeServerCallee : IServerRpc
    {
        /// <summary>
        /// Construction registers the callee, so the first read of Instance makes IServerRpc calls
        /// reachable.
        /// </summary>
        public static readonly FakeServerCallee Instance = new FakeServerCallee();

        /// <summary>
        /// Keeps StartWifiDirect blocked until a test sets it.
        /// </summary>
        public readonly ManualResetEventSlim Release = new ManualResetEventSlim();

        public string Id { get; set; }

        /// <summary>
        /// Stays null until a CastingStatusChanged call arrives through the proxy.
        /// </summary>
        public bool? CastingOpen;

        private FakeServerCallee()
        {
            RpcService.Instance.CalleeRegister(this);
        }

        public void CastingStatusChanged(bool isOpen) => CastingOpen = isOpen;

        public RequestConnectionPhoneResult ConnectToPhoneGatt(RequestConnectionPhoneModel requestModel) =>
            new RequestConnectionPhoneResult { TargetMac = requestModel.TargetMac, Succeed = true };

        public WiFiDirectClientModel GetWiFiDirectClient() => new WiFiDirectClientModel { Ip = "127.0.0.1" };

        public WiFiDirectStateInfo GetWiFiDirectState() =>
            new WiFiDirectStateInfo { IsOpened = true, Ssid = "DIRECT-xy", Password = "pass1234", Channel = 6, Bssid = "aa-bb-cc-dd-ee-ff" };

        public LowPrivilegesStartRequestResult RequestStartWithLowPrivileges() => null;

        /// <summary>
        /// Returns when Release is set, or after 10 seconds otherwise.
        /// </summary>
        public void StartWifiDirect() => Release.Wait(10000);

        public void StopWifiDirect() { }

        public void InitWifiDirect() { }
    }

    public class RpcServiceTests
    {
        private static IServerRpc Server()
        {
            // Reading Instance forces registration before the proxy is requested.
            _ = FakeServerCallee.Instance;
            return RpcService.Instance.GetRpcService<IServerRpc>();
        }

        [Fact]
        public void CallReachesCalleeWithItsArgumentAndBringsTheModelBack()
        {
            var server = Server();

            // The 64-bit MAC must come back unchanged in the result, proving the argument crossed
            // over intact.
            var result = server.ConnectToPhoneGatt(new RequestConnectionPhoneModel { TargetMac = 0x1122334455660000 });
            server.CastingStatusChanged(true);
            var state = server.GetWiFiDirectState();

            Assert.True(result.Succeed);
            Assert.Equal(0x1122334455660000UL, result.TargetMac);
            Assert.True(FakeServerCallee.Instance.CastingOpen);
            Assert.Equal("DIRECT-xy", state.Ssid);
            Assert.Equal("aa-bb-cc-dd-ee-ff", state.Bssid);
            Assert.Equal(6, state.Channel);
        }

        [Fact]
        public void CallWithNoCalleeReturnsNullAfterItsConnectTimeout()
        {
            var watch = Stopwatch.StartNew();

            // This test registers no ICastRpc callee, so the proxy returns null instead of a
            // model.
            var model = RpcService.Instance.GetRpcService<ICastRpc>().OpenHotspot();

            Assert.Null(model);
            // The lower bound shows the call waited for a connect timeout rather than failing at
            // once.
            Assert.InRange(watch.ElapsedMilliseconds, 450, 5000);
        }

        [Fact]
        public async Task BlockingCallDoesNotHoldUpASecondCall()
        {
            var server = Server();
            // Starts a call that blocks in the callee; the delay lets it get under way first.
            var blocked = Task.Run(() => server.StartWifiDirect());
            await Task.Delay(200);

            // The timeout turns a call queued behind the blocked one into a failure rather than a
            // hang.
            var state = await Task.Run(() => server.GetWiFiDirectState()).WaitAsync(System.TimeSpan.FromSeconds(5));

            Assert.True(state.IsOpened);
            Assert.False(blocked.IsCompleted);
            // Releases the blocked call so it ends inside this test instead of after 10 seconds.
            FakeServerCallee.Instance.Release.Set();
            await blocked.WaitAsync(System.TimeSpan.FromSeconds(5));
        }

        [Fact]
        public async Task ReplyThatArrivesInTwoPiecesIsReadWhole()
        {
            // The app's side of IAppRpc, answering with the reply frame split in two writes.
            using var pipe = new NamedPipeServerStream("IAppRpc-8b1c5b9e", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            // Reads and discards the request frame, then answers.
            var callee = Task.Run(async () =>
            {
                await pipe.WaitForConnectionAsync();
                var header = new byte[2];
                await pipe.ReadExactlyAsync(header);
                // The header is big-endian: bytes 1 and 44 give 1*256+44 = 300 body bytes.
                await pipe.ReadExactlyAsync(new byte[header[0] * 256 + header[1]]);
                var body = Encoding.Unicode.GetBytes("{\"MethodName\":\"GetConnectionDeviceModel\",\"Data\":{\"Name\":\"Pixel 8\",\"HasMouseButton\":false}}");
                // Two header bytes hold lengths up to 65535 only.
                await pipe.WriteAsync(new byte[] { (byte)(body.Length / 256), (byte)(body.Length & 255) });
                // Sends the first 20 bytes and pauses 300 ms, so the reader sees a partial body
                // before the rest.
                await pipe.WriteAsync(body, 0, 20);
                await pipe.FlushAsync();
                await Task.Delay(300);
                await pipe.WriteAsync(body, 20, body.Length - 20);
                await pipe.FlushAsync();
            });

            // Run on a worker thread so the blocking proxy call does not hold up the callee task.
            var model = await Task.Run(() => RpcService.Instance.GetRpcService<IAppRpc>().GetConnectionDeviceModel());
            await callee;

            Assert.Equal("Pixel 8", model.Name);
            Assert.False(model.HasMouseButton);
        }
    }
}
