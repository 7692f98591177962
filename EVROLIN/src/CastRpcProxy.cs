/*
 * Serves the ICastRpc calls made by another process. Start registers this instance as the callee
 * with RpcService. Calls then reopen or close the mirror window, or end the cast and kill this
 * process. The device model is fetched from the app side over IAppRpc.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SharedClass;
using SharedClass.RPC;
using SharedClass.RpcModels;
using EVROLIN.CppInterface;
using EVROLIN.MirrorViews;

namespace EVROLIN
{
    public class CastRpcProxy : ICastRpc
    {
        public static CastRpcProxy Instance = new CastRpcProxy();
        public string Id { get; set; }

        public void Start()
        {
            RpcService.Instance.CalleeRegister(this);
        }

        public void ReopenMainScreen()
        {
            CastWindowManager.Instance.OpenOrCloseMirrorWindow();
        }

        public void CloseCast()
        {
            Log.Info("退出投屏 (Client)!");
            // Runs off the calling thread. It disconnects, waits 500 ms so the disconnect can go
            // out, then kills its own process.
            Task.Run(() =>
            {
                var proxy = DependencyInjector.Retrieve<TccpProxy>();
                proxy.DisConnect();

                Thread.Sleep(500);
                Process.GetCurrentProcess().Kill();
            });
        }

        public HotspotModel OpenHotspot()
        {
            return null;
        }

        private static ConnectionDeviceModel DeviceModel;

        public static ConnectionDeviceModel GetConnectionDeviceModel()
        {
            // Fetched over RPC on the first call, then cached; a null result is fetched again next
            // time.
            return DeviceModel ??= RpcService.Instance.GetRpcService<IAppRpc>().GetConnectionDeviceModel();
        }
    }
}
