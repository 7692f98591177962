using SharedClass;
using SharedClass.ProcessCallShared.Models;
using SharedClass.RPC;
using SharedClass.RpcModels;
using System.Diagnostics;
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
        public static readonly FakeServerCallee Instance = new FakeServerCallee();

        public readonly ManualResetEventSlim Release = new ManualResetEventSlim();

        public string Id { get; set; }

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

        public void StartWifiDirect() => Release.Wait(10000);

        public void StopWifiDirect() { }

        public void InitWifiDirect() { }
    }

    public class RpcServiceTests
    {
        private static IServerRpc Server()
        {
            _ = FakeServerCallee.Instance;
            return RpcService.Instance.GetRpcService<IServerRpc>();
        }

        [Fact]
        public void CallReachesCalleeWithItsArgumentAndBringsTheModelBack()
        {
            var server = Server();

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

            var model = RpcService.Instance.GetRpcService<ICastRpc>().OpenHotspot();

            Assert.Null(model);
            Assert.InRange(watch.ElapsedMilliseconds, 450, 5000);
        }

        [Fact]
        public async Task BlockingCallDoesNotHoldUpASecondCall()
        {
            var server = Server();
            var blocked = Task.Run(() => server.StartWifiDirect());
            await Task.Delay(200);

            var state = await Task.Run(() => server.GetWiFiDirectState()).WaitAsync(System.TimeSpan.FromSeconds(5));

            Assert.True(state.IsOpened);
            Assert.False(blocked.IsCompleted);
            FakeServerCallee.Instance.Release.Set();
            await blocked.WaitAsync(System.TimeSpan.FromSeconds(5));
        }
    }
}
