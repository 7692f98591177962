/*
 * Client-side proxy in which most methods forward to RpcBase.RpcCall, where the caller's own
 * method name becomes the name sent, so renaming a method changes the name sent. Arguments travel
 * as the data object, and void methods discard any reply. The timeout argument is 500 unless
 * given, and here it is 5000 for NFC, connection requests and USB sharing.
 */
using SharedClass.ProcessCallShared.Models;
using SharedClass.RpcModels;

namespace SharedClass.RPC
{
    internal class AppRpc : RpcBase, IAppRpc
    {
        public void ActivateClient()
        {
            RpcCall();
        }

        public void MainScreenStateChanged(bool isOpen)
        {
            RpcCall(isOpen);
        }

        public void CastWindowStateChanged(bool isOpen)
        {
            RpcCall(isOpen);
        }

        public void NfcProximity()
        {
            RpcCall(timeout: 5000);
        }

        public RequestConnectionResult RequestConnection(string args)
        {
            return RpcCall<RequestConnectionResult>(args, timeout: 5000);
        }

        public bool TestRpc(string args1, bool args2)
        {
            return false;
        }

        public void TestRpc1()
        {
            RpcCall();

        }

        public void UpdateStorageSize(StorageSizeModel storageSize)
        {
            RpcCall(storageSize);
        }

        public void UsbShareStateChanged(UsbShareArgs usbShareArgs)
        {
            RpcCall(usbShareArgs, timeout: 5000);
        }

        public void WiFiDirectClientConnected(WiFiDirectClientModel clientModel)
        {
            RpcCall(clientModel);
        }

        public void WiFiDirectStatusChanged()
        {
            RpcCall();
        }

        public ConnectionDeviceModel GetConnectionDeviceModel()
        {
            // Sends no data; the reply is read as a ConnectionDeviceModel.
            return RpcCall<ConnectionDeviceModel>();
        }
    }
}
