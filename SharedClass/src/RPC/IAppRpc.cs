using SharedClass.ProcessCallShared.Models;
using SharedClass.RpcModels;

namespace SharedClass.RPC
{
    /// <summary>
    /// Calls served by the app process (PcConnection).
    /// </summary>
    public interface IAppRpc : IRPC
    {
        void ActivateClient();

        void MainScreenStateChanged(bool isOpen);

        void CastWindowStateChanged(bool isOpen);

        void NfcProximity();

        RequestConnectionResult RequestConnection(string args);

        bool TestRpc(string args1, bool args2);

        void TestRpc1();

        void UpdateStorageSize(StorageSizeModel storageSize);

        void UsbShareStateChanged(UsbShareArgs usbShareArgs);

        void WiFiDirectClientConnected(WiFiDirectClientModel clientModel);

        void WiFiDirectStatusChanged();

        ConnectionDeviceModel GetConnectionDeviceModel();
    }
}
