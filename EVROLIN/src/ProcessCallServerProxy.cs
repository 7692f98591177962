/*
 * Sends this process's state to the app process through the IAppRpc service: storage size,
 * main-screen state and cast-window state. Init registers the ICastRpc callee, sets the storage
 * callback on the TccpProxy listener, and then asks the device for its storage size. The device's
 * answer is passed on to the app. Close disposes the shared RpcService.
 */
using System;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using SharedClass;
using SharedClass.RPC;
using SharedClass.RpcModels;
using EVROLIN.CppInterface;
using EVROLIN.MirrorViews;

namespace EVROLIN
{
    class ProcessCallServerProxy
    {
        public static ProcessCallServerProxy Instance = new ProcessCallServerProxy();

        public void Init()
        {
            CastRpcProxy.Instance.Start();
            var proxy = DependencyInjector.Retrieve<TccpProxy>();
            // The callback is set before the request, so the answer from RequestStorageSize has a
            // handler.
            proxy.MessageListener.OnGetStorageSizeEvent = OnGetStorageSizeEvent;
            proxy.RequestStorageSize();
        }

        private void OnGetStorageSizeEvent(long used, long total)
        {
            // Both sizes pass through as the listener gives them, with no unit conversion.
            RpcService.Instance.GetRpcService<IAppRpc>().UpdateStorageSize(new StorageSizeModel{ UsedSize = used, TotalSize = total});
        }

        public void MainScreenStateChanged(bool isOpen)
        {
            RpcService.Instance.GetRpcService<IAppRpc>().MainScreenStateChanged(isOpen);
        }

        public void CastWindowStateChanged(bool isOpen)
        {
            // The open or closed state goes to the app process as it is given.
            RpcService.Instance.GetRpcService<IAppRpc>().CastWindowStateChanged(isOpen);
        }

        
        private string SendFiles(string args)
        {
            var files = args.Split('?').ToList();
            if (files == null || !files.Any())
            {
                return "";
            }
            FilesTransfer.FileTransferDispatcher.Instance.SendFileToPhone(files);
            return "";
        }

        public void Close()
        {
            // Disposes the shared RpcService, so no more RPC calls are made through it.
            RpcService.Instance.Dispose();
        }
    }
}
