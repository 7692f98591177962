using System;

namespace PreviewCli
{
    /// <summary>
    /// Session half of the manager proxy. Every call forwards to the native manager made by
    /// GetTccpServerProxy; strings go over as null-terminated UTF-16 that the native side copies.
    /// </summary>
    public partial class ITccpManagerProxy
    {
        public ITccpManagerProxy()
        {
        }

        /// <summary>
        /// Creates the native manager, which reports its events to listener. Returns false when the
        /// native side gives no manager.
        /// </summary>
        public unsafe bool GetTccpServerProxy(ITccpListenerProxy listener)
        {
            ReleaseNative();
            pTccpListener = TccpListener.New(listener);
            iTccpManager = Module1.GetTccpServer(pTccpListener);
            return iTccpManager != null;
        }

        public void DestroyTccpServerProxy()
        {
            ReleaseNative();
        }

        public unsafe void SetLogPath(string logPath)
        {
            fixed (char* path = logPath)
            {
                iTccpManager->SetLogPath(path);
            }
        }

        public unsafe void SetNetworkType(int networkType)
        {
            iTccpManager->SetNetworkType(networkType);
        }

        public unsafe void SetAndroidSerial(string serial)
        {
            fixed (char* value = serial)
            {
                iTccpManager->SetAndroidSerial(value);
            }
        }

        /// <summary>
        /// Returns at once; the listener later gets OnTccpConnectSuccess or OnTccpConnectFail.
        /// </summary>
        public unsafe void Connect(string ip, ushort port)
        {
            fixed (char* address = ip)
            {
                iTccpManager->Connect(address, port);
            }
        }

        public unsafe void DisConnect()
        {
            iTccpManager->DisConnect();
        }

        public unsafe void TearDown()
        {
            iTccpManager->TearDown();
        }

        /// <summary>
        /// The answer arrives through the listener's OnGetStorageSize.
        /// </summary>
        public unsafe void RequestStorageSize()
        {
            iTccpManager->RequestStorageSize();
        }

        public unsafe void SetClipboardContent(string content)
        {
            fixed (char* text = content)
            {
                iTccpManager->SetClipboardContent(text);
            }
        }

        public unsafe void SendFile(string filePath, ushort castWindowId, int type, string fileId)
        {
            fixed (char* path = filePath, id = fileId)
            {
                iTccpManager->SendFile(path, castWindowId, type, id);
            }
        }

        public unsafe void DownloadFile(string uri, string name, string format, int type, string packageName, string savePath, string fileId)
        {
            fixed (char* pUri = uri, pName = name, pFormat = format, pPackage = packageName, pSave = savePath, pId = fileId)
            {
                iTccpManager->DownloadFile(pUri, pName, pFormat, type, pPackage, pSave, pId);
            }
        }

        public unsafe void CancelFileTransfer()
        {
            iTccpManager->CancelFileTransfer();
        }

        public unsafe void sendShortcutType(int shortcutType, uint videoId)
        {
            iTccpManager->SendShortcutType(shortcutType, videoId);
        }

        /// <summary>
        /// Destroys the native manager before the listener it reports to.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (iTccpManager != null)
            {
                Module1.DestroyTccpServer(iTccpManager);
                iTccpManager = null;
            }
            if (pTccpListener != null)
            {
                TccpListener.Delete(pTccpListener);
                pTccpListener = null;
            }
        }
    }
}
