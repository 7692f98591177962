/*
 * Implements the IAppRpc callee that other processes call through RpcService, as a singleton that
 * Start registers behind an ACL-restricted named pipe. Some incoming calls just raise this class's
 * events and delegates for listeners. Others drive a connection: RequestConnection and
 * UsbShareStateChanged decide whether to accept a device, open a TCCP socket client, hand it to
 * ScreenLinkManager, and navigate to the cast view on the UI thread. State kept here is the
 * connected-device model and the last reported main-screen state.
 */
using PcConnection.Services;
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using ConnectCore.TccpConnect;
using ConnectCore;
using PcConnection.ViewModels;
using PcConnection.Views;
using SharedClass;
using SharedClass.RpcModels;
using SharedClass.ProcessCallShared;
using SharedClass.ProcessCallShared.Models;
using SharedClass.RPC;
using System.Windows;
using System.Threading.Tasks;
using PcConnection.Common;

namespace PcConnection
{
    class ClientRpcProxy : IAppRpc
    {
        private ClientRpcProxy() { }
        public static ClientRpcProxy Instance = new ClientRpcProxy();

        /// <summary>
        /// 已连接设备信息
        /// </summary>
        public ConnectionDeviceModel ConnectionDeviceModel { get; set; } = new ConnectionDeviceModel();

        /// <summary>
        /// Raised from UpdateStorageSize. This is a plain delegate field, so assigning to it
        /// replaces any earlier subscriber.
        /// </summary>
        public Action<StorageSizeModel> StorageSizeUpdated;
        public event Action<WiFiDirectClientModel> WiFiDirectClientConnectedEvent;
        public Action<bool> OnMainScreenStateChanged;
        public Action<bool> OnCastWindowStateChanged;

        public void Start()
        {
            // Registers this object as the callee and supplies the pipe factory below for its
            // listening pipes.
            RpcService.Instance.CalleeRegister<ClientRpcProxy>(this, CreatNamedPipeServerStream);
        }


        /// <summary>
        /// Set once the first instance of the pipe exists; later instances join it.
        /// </summary>
        private bool pipeCreated;

        /// <summary>
        /// Builds each listening pipe for the callee. The ACL grants only the user this app runs as
        /// read, write and new-instance rights, so callers run under the same account as this app;
        /// the first instance fails if another process already holds the pipe name.
        /// </summary>
        private NamedPipeServerStream CreatNamedPipeServerStream(string pipName)
        {
            if (!OperatingSystem.IsWindows())
            {
                throw new PlatformNotSupportedException("Windows only");
            }

            //current user
            var securityIdentifier = WindowsIdentity.GetCurrent().User;


            var pipeSecurity = new PipeSecurity();
            pipeSecurity.AddAccessRule(new PipeAccessRule(securityIdentifier,
                PipeAccessRights.ReadData | PipeAccessRights.WriteData | PipeAccessRights.CreateNewInstance | PipeAccessRights.ReadExtendedAttributes
                | PipeAccessRights.WriteExtendedAttributes
                | PipeAccessRights.ReadAttributes
                | PipeAccessRights.WriteAttributes
                | PipeAccessRights.ReadPermissions,
                AccessControlType.Allow
            ));


            // The first call uses Asynchronous | FirstPipeInstance, and every later call uses
            // Asynchronous only.
            var options = pipeCreated ? PipeOptions.Asynchronous : PipeOptions.Asynchronous | PipeOptions.FirstPipeInstance;
            // -1 is NamedPipeServerStream.MaxAllowedServerInstances, so the instance count is
            // unlimited. The zero buffer sizes leave buffer sizing to the system.
            var pipe = NamedPipeServerStreamAcl.Create(pipName, System.IO.Pipes.PipeDirection.InOut, -1, PipeTransmissionMode.Byte, options, 0, 0, pipeSecurity);
            pipeCreated = true;
            return pipe;
        }






        public string Id { get; set; }

        public bool TestRpc(string args1, bool args2)
        {
            return false;
        }




        public void NfcProximity()
        {
            NfcConnectService.Start();
        }

        public void UsbShareStateChanged(UsbShareArgs usbShareArgs)
        {

            // Drops null arguments, null IPs and IPs shorter than five characters. For example,
            // "1.2.3" (five characters) passes the length test.
            if (usbShareArgs == null || usbShareArgs.Ip == null || usbShareArgs.Ip.Length < 5)
                return;

            // Returns at once. UsbShareConnect runs the connection on a pool thread and ignores an
            // IP that already has an attempt in progress.
            UsbShareConnect.Run(usbShareArgs.Ip);

        }

        public void WiFiDirectClientConnected(WiFiDirectClientModel clientModel)
        {
            WiFiDirectClientConnectedEvent?.Invoke(clientModel);
        }

        public RequestConnectionResult RequestConnection(string args)
        {
            // args is parsed as a JSON ConnectResult. The TCCP connect runs in the background, so
            // the caller gets its answer before the socket exists.
            bool result = OnGattConnectionRequest(Json.ToObject<ConnectResult>(args));
            if (result)
            {
                // Blocks this call for 300 ms before starting the background connect and replying.
                Task.Delay(300).Wait();
                Task.Run(StartTccpConnect);
                return new RequestConnectionResult() { CanConnection = true };
            }
            else
                return new RequestConnectionResult();
        }

        private void StartTccpConnect()
        {
            // Opens a wireless client with no target address and a 15000 timeout. A null client
            // and a status other than Succeed both fall through to the timeout window below.
            var tccpClient = TccpSocket.CreateConnectedClient(ConnectTypes.Wireless, "", 15000);
            if (tccpClient != null)
            {
                var data=        tccpClient.ConnectionResponse();
                if (data.ConnectStatus == ConnectResultStatus.Succeed)
                {
                    // Records the device's MAC as recently connected before the link is opened.
                    ConnectedDeviceHelper.Instance.UpdateRecentConnect(data.Mac);
                    ConnectComplete(tccpClient);
                    return;
                }
            }

            //超时
            Application.Current.Dispatcher.BeginInvoke(()=>
            {
                // This method runs on a pool thread, so the timeout window is opened through the
                // UI dispatcher.
                SearchTimeoutView.Open(1);
            });
        }

        private void ConnectComplete(TccpSocketClient tccpClient)
        {
            // Open returns false when a link is already open or the viewer executable is missing.
            // In that case no navigation happens.
            if (ScreenLinkManager.Instance.Open(tccpClient, ScreenLinkManager.LinkTypes.Wireless))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    DIService.GetService<INavigationFrame>().
                    Navigation<CastScreenView>(tccpClient.ConnectResult);
                });
            }
        }

        private bool OnGattConnectionRequest(ConnectResult connectionInfo)
        {
            // A reset request always asks the user. Otherwise, a remembered MAC is accepted
            // without showing a dialog.
            if (!connectionInfo.IsReset)
            {
                if (ConnectedDeviceHelper.Instance.IsRemember(connectionInfo.Mac))
                    return true;
            }
            // Blocks until the user answers. The answer decides CanConnection in
            // RequestConnection.
            return AcceptConnectionDialog.ShowWindow(connectionInfo);
        }

        public void ActivateClient()
        {
            try
            {
                // Invoke with an async lambda returns at the first await, so Topmost is reset on
                // the UI thread after this call has returned. Topmost is held for 200 ms to bring
                // the window to the front and is then turned off again.
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    MainWindowStateManager.Instance.SetMainWindowState(MainWindowStateManager.State.Default);
                    Application.Current.MainWindow.Topmost = true;
                    Application.Current.MainWindow.Activate();
                    await Task.Delay(200);
                    Application.Current.MainWindow.Topmost = false;
                });

            }
            catch
            { }
        }

        public void UpdateStorageSize(StorageSizeModel storageSize)
        {
            if (StorageSizeUpdated != null)
                StorageSizeUpdated?.Invoke(storageSize);
        }

        public bool MainScreenState { get; private set; }

        public void MainScreenStateChanged(bool isOpen)
        {
            // The value is stored before notifying, so subscribers and later readers of
            // MainScreenState see the same value.
            MainScreenState = isOpen;
            if (OnMainScreenStateChanged != null)
                OnMainScreenStateChanged?.Invoke(isOpen);
        }

        public void CastWindowStateChanged(bool isOpen)
        {
            OnCastWindowStateChanged?.Invoke(isOpen);
        }

        public void TestRpc1()
        {
        }

        public event Action WiFiDirectStatusChangedEvent;
        public void WiFiDirectStatusChanged()
        {
            WiFiDirectStatusChangedEvent?.Invoke();
        }

        public ConnectionDeviceModel GetConnectionDeviceModel()
        {
            // Returns the shared instance whose HasMouseButton is updated by
            // ScreenLinkManager.Open.
            return ConnectionDeviceModel;
        }
    }
}
