using System.Collections.Generic;
using EVROLIN.CppInterface;
using EVROLIN.MirrorViews;
using EVROLIN.Views;
using SharedClass;

namespace EVROLIN.FilesTransfer
{
    /// <summary>
    /// Joins the SDK's file-transfer callbacks to one send and one receive handler.
    /// </summary>
    public class FileTransferDispatcher
    {
        public static FileTransferDispatcher Instance = new FileTransferDispatcher();

        private readonly SendFileHandler sendFileHandler = new SendFileHandler();
        private readonly ReceiveFileHandler receiveFileHandler = new ReceiveFileHandler();

        /// <summary>
        /// On the SDK's InitFileTransfer: from here on its transfer callbacks reach the handlers.
        /// </summary>
        public void Init()
        {
            var listener = DependencyInjector.Retrieve<IMessageListener>();
            listener.FileInfoSyncRequest = OnFileInfoSyncRequest;
            listener.SendFileProgress = (fileId, sendPath, savePath, progress, type) => sendFileHandler.OnProgress(fileId, progress, 1, savePath);
            listener.ReceiveProgress = (fileId, sendPath, savePath, progress, type) => receiveFileHandler.OnProgress(fileId, progress, 2, savePath);
            // A failed file counts as done, so the x/y count goes on.
            listener.SendFail = (fileId, sendPath, savePath, type) =>
            {
                Log.Error("Send file failed: " + sendPath);
                sendFileHandler.OnProgress(fileId, 100, 1, savePath);
            };
            listener.ReceiveFail = (fileId, sendPath, savePath, type) =>
            {
                Log.Error("Receive file failed: " + savePath);
                receiveFileHandler.OnProgress(fileId, 100, 2, savePath);
            };
            listener.SendFileFinish = sendFileHandler.OnTransferFinish;
            listener.ReceiveFileFinish = receiveFileHandler.OnTransferFinish;
            listener.FileTransferCancel = OnFileTransferCancel;
        }

        private void OnFileInfoSyncRequest(string dragInfo)
        {
            var requestInfo = Json.ToObject<FileTransferRequestInfo>(dragInfo);
            if (requestInfo == null)
            {
                Log.Error("File info request not understood: " + dragInfo);
                return;
            }
            receiveFileHandler.FileTransferBegin(requestInfo, OnDragComplete);
        }

        /// <summary>
        /// 2: the drag ended on no folder, so the phone's transfer is cancelled.
        /// </summary>
        private void OnDragComplete(int result)
        {
            Log.Info("Drag complete: " + result);
            if (result == 2)
            {
                DependencyInjector.Retrieve<TccpProxy>().CancelFileTransfer();
            }
        }

        /// <summary>
        /// Files go to the phone's main screen.
        /// </summary>
        public void SendFileToPhone(List<string> files)
        {
            sendFileHandler.FileTransferBegin(files, CastWindowManager.Instance.MainPort);
        }

        public void OnFileTransferCancel(int type)
        {
            Log.Info("OnFileTransferCancel " + type);
            sendFileHandler.CloseTransferProgressWindow();
            receiveFileHandler.Cancel(type);
        }
    }
}
