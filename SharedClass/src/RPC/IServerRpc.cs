using SharedClass.ProcessCallShared.Models;
using SharedClass.RpcModels;

namespace SharedClass.RPC
{
    /// <summary>
    /// Calls served by the server process (PcConnectionService).
    /// </summary>
    public interface IServerRpc : IRPC
    {
        void CastingStatusChanged(bool isOpen);

        RequestConnectionPhoneResult ConnectToPhoneGatt(RequestConnectionPhoneModel requestModel);

        WiFiDirectClientModel GetWiFiDirectClient();

        WiFiDirectStateInfo GetWiFiDirectState();

        LowPrivilegesStartRequestResult RequestStartWithLowPrivileges();

        void StartWifiDirect();

        void StopWifiDirect();

        void InitWifiDirect();
    }
}
