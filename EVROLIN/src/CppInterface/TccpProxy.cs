using PreviewCli;

namespace EVROLIN.CppInterface
{
    /// <summary>
    /// The one session with the phone (a container singleton): forwards to the SDK's manager, which
    /// reports to the container's IMessageListener.
    /// </summary>
    public class TccpProxy
    {
        /// <summary>
        /// Created with this object and used for all its calls, so every call goes to the same
        /// manager.
        /// </summary>
        private readonly ITccpManagerProxy manager = new ITccpManagerProxy();

        public IMessageListener MessageListener { get; }

        public TccpProxy(IMessageListener messageListener)
        {
            MessageListener = messageListener;
        }

        /// <summary>
        /// The cast requires the registered IMessageListener to also derive from
        /// ITccpListenerProxy, as MessageListener does. Any other implementation throws
        /// InvalidCastException here. The SDK's result comes back unchanged.
        /// </summary>
        public bool GetTccpServerProxy() => manager.GetTccpServerProxy((ITccpListenerProxy)MessageListener);

        public void DestroyTccpServerProxy() => manager.DestroyTccpServerProxy();

        public void SetLogPath(string logPath) => manager.SetLogPath(logPath);

        public void SetNetworkType(int networkType) => manager.SetNetworkType(networkType);

        public void SetAndroidSerial(string serial) => manager.SetAndroidSerial(serial);

        public void Connect(string ip, ushort port) => manager.Connect(ip, port);

        public void DisConnect() => manager.DisConnect();

        public void TearDown() => manager.TearDown();

        public void RequestStorageSize() => manager.RequestStorageSize();

        public void SetClipboardContent(string content) => manager.SetClipboardContent(content);

        public void SendFile(string filePath, ushort castWindowId, int type, string fileId) => manager.SendFile(filePath, castWindowId, type, fileId);

        public void DownloadFile(string uri, string name, string format, int type, string packageName, string savePath, string fileId)
            => manager.DownloadFile(uri, name, format, type, packageName, savePath, fileId);

        public void CancelFileTransfer() => manager.CancelFileTransfer();

        public void sendShortcutType(int shortcutType, uint videoId) => manager.sendShortcutType(shortcutType, videoId);
    }
}
