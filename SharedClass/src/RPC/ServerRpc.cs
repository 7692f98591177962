/*
 * Server proxy whose methods forward their own names and any argument through RpcBase. The timeout
 * depends on the call: 45000 for the phone GATT connection, 200 for the low-privilege start
 * request, and the default 500 everywhere else.
 */
using SharedClass.ProcessCallShared.Models;
using SharedClass.RpcModels;

namespace SharedClass.RPC
{
    internal class ServerRpc : RpcBase, IServerRpc
    {
        public void CastingStatusChanged(bool isOpen)
        {
            RpcCall(isOpen);
        }

        public RequestConnectionPhoneResult ConnectToPhoneGatt(RequestConnectionPhoneModel requestModel)
        {
            // The request model is the payload, and the reply is read as
            // RequestConnectionPhoneResult.
            return RpcCall<RequestConnectionPhoneResult>(requestModel, timeout: 45000);
        }

        public WiFiDirectClientModel GetWiFiDirectClient()
        {
            return RpcCall<WiFiDirectClientModel>();
        }

        public WiFiDirectStateInfo GetWiFiDirectState()
        {
            return RpcCall<WiFiDirectStateInfo>();
        }

        public LowPrivilegesStartRequestResult RequestStartWithLowPrivileges()
        {
            return RpcCall<LowPrivilegesStartRequestResult>(timeout: 200);
        }

        public void StartWifiDirect()
        {
            RpcCall();
        }

        public void StopWifiDirect()
        {
            RpcCall();
        }

        public void InitWifiDirect()
        {
            RpcCall();
        }
    }
}
