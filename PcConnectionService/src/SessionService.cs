/*
 * Hooks the Windows session-ending event. When it fires, it asks the IServerRpc service to close
 * the Wi-Fi Direct group owner, and blocks the handler until that call finishes.
 */
using Microsoft.Win32;
using SharedClass;

namespace PcConnectionService
{
    public class SessionService
    {
        public SessionService()
        {
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;
            Log.Info("SessionService正在运行");
        }

        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            Task task = Task.Factory.StartNew(() =>
            {
                RpcService.Instance.GetRpcService<SharedClass.RPC.IServerRpc>().StopWifiDirect();
            });
            Log.Info("系统关机，尝试关闭GO");
            // Waits at least 500 ms, then until the stop call completes.
            Task.Delay(500).Wait();
            task.Wait();
        }
    }
}
