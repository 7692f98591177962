using System;
using System.Windows;
using PreviewCli;
using SharedClass;

namespace EVROLIN.CppInterface
{
    /// <summary>
    /// The listener the SDK reports to. Its callbacks come on the SDK's threads and are handed to
    /// the handlers on the WPF dispatcher, in arrival order; callbacks SL does not act on are logged.
    /// </summary>
    public class MessageListener : ITccpListenerProxy, IMessageListener
    {
        public Action TearDown { get; set; }
        public Action TccpConnectSuccess { get; set; }
        public Action<TccpVideoProxy> VideoPreview { get; set; }
        public Action<TccpAudioProxy> AudioPlay { get; set; }
        public Action<uint> StopPlay { get; set; }
        public Action InitFileTransfer { get; set; }
        public Action<long, long> OnGetStorageSizeEvent { get; set; }
        public Action<string> OnClipboardContentEvent { get; set; }
        public Action<string> FileInfoSyncRequest { get; set; }
        public Action<string, string, string, int, int> SendFileProgress { get; set; }
        public Action<string, string, string, int, int> ReceiveProgress { get; set; }
        public Action<string, string, string, int> SendFail { get; set; }
        public Action<string, string, string, int> ReceiveFail { get; set; }
        public Action SendFileFinish { get; set; }
        public Action ReceiveFileFinish { get; set; }
        public Action<int> FileTransferCancel { get; set; }
        public Action<uint, DisplayContentChangedProxy> RunningContentChanged { get; set; }
        public Action<ToggleDisplayStatusProxy> ToggleDisplayStatus { get; set; }
        public Action<int> NavModeChange { get; set; }
        public Action<uint, uint, uint> VideoConfigChange { get; set; }

        /// <summary>
        /// Callbacks arrive on SDK threads. BeginInvoke queues the handler on the UI thread without
        /// blocking the SDK, and queued items run in the order they were posted. When
        /// Application.Current is null, as during shutdown, the callback is dropped.
        /// </summary>
        private static void Post(Action action)
        {
            Application.Current?.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Each handler is read when the queued item runs, not when the SDK calls. A handler set or
        /// cleared in between is what counts, and an unset handler makes the callback a no-op. The
        /// closure holds the arguments until the item runs.
        /// </summary>
        public override void OnVideoPreview(TccpVideoProxy tccpVideoProxy) => Post(() => VideoPreview?.Invoke(tccpVideoProxy));
        public override void OnAudioPlay(TccpAudioProxy tccpAudioProxy) => Post(() => AudioPlay?.Invoke(tccpAudioProxy));
        public override void OnTearDown() => Post(() => TearDown?.Invoke());
        public override void OnTccpConnectSuccess() => Post(() => TccpConnectSuccess?.Invoke());
        public override void OnStopPlay(uint port) => Post(() => StopPlay?.Invoke(port));
        public override void OnInitFileTransfer() => Post(() => InitFileTransfer?.Invoke());
        public override void OnGetStorageSize(long usedSize, long totalSize) => Post(() => OnGetStorageSizeEvent?.Invoke(usedSize, totalSize));
        public override void OnAdClipboardContentEvent(string content) => Post(() => OnClipboardContentEvent?.Invoke(content));
        public override void OnFileInfoSyncRequest(string dragInfo) => Post(() => FileInfoSyncRequest?.Invoke(dragInfo));
        /// <summary>
        /// progress and type go to the handler as the SDK gives them; no range is checked here.
        /// </summary>
        public override void OnSendFileProgress(string fileId, string sendPath, string savePath, int progress, int type) => Post(() => SendFileProgress?.Invoke(fileId, sendPath, savePath, progress, type));
        public override void OnReceiveProgress(string fileId, string sendPath, string savePath, int progress, int type) => Post(() => ReceiveProgress?.Invoke(fileId, sendPath, savePath, progress, type));
        public override void OnSendFail(string fileId, string sendPath, string savePath, int type) => Post(() => SendFail?.Invoke(fileId, sendPath, savePath, type));
        public override void OnReceiveFail(string fileId, string sendPath, string savePath, int type) => Post(() => ReceiveFail?.Invoke(fileId, sendPath, savePath, type));
        public override void OnSendFileFinish() => Post(() => SendFileFinish?.Invoke());
        public override void OnReceiveFileFinish() => Post(() => ReceiveFileFinish?.Invoke());
        public override void OnFileTransferCancel(int type) => Post(() => FileTransferCancel?.Invoke(type));
        public override void OnRunningContentChanged(uint port, DisplayContentChangedProxy param) => Post(() => RunningContentChanged?.Invoke(port, param));
        public override void OnToggleDisplayStatus(ToggleDisplayStatusProxy toggleStatus) => Post(() => ToggleDisplayStatus?.Invoke(toggleStatus));
        public override void OnNavModeChange(int navMode) => Post(() => NavModeChange?.Invoke(navMode));
        public override void OnVideoConfigChange(uint wPort, uint width, uint height) => Post(() => VideoConfigChange?.Invoke(wPort, width, height));

        /// <summary>
        /// The callbacks from here on are not posted. They only log, on the SDK's thread, and no
        /// handler is raised for them.
        /// </summary>
        public override void OnRotateScreen(uint wId, uint dwOrientation, bool rotateWindow) => Log.Info($"OnRotateScreen {wId} {dwOrientation} {rotateWindow}");
        /// <summary>
        /// The null-conditional reads let a null proxy be logged instead of throwing on the SDK's
        /// thread.
        /// </summary>
        public override void OnMsgNotify(TccpNotifyProxy tccpNotifyProxy) => Log.Info("OnMsgNotify " + tccpNotifyProxy?.dwID);
        /// <summary>
        /// A failed connection is only logged; unlike OnTccpConnectSuccess, nothing reaches the UI.
        /// </summary>
        public override void OnTccpConnectFail() => Log.Error("OnTccpConnectFail");
        public override void OnGetWallpaperName(string wallpaperName) => Log.Info("OnGetWallpaperName " + wallpaperName);
        public override void OnGetCastWindowCount(int count) => Log.Info("OnGetCastWindowCount " + count);
        public override void OnOpenApResult(OpenApResultParamProxy result) => Log.Info("OnOpenApResult " + result?.status);
        public override void OnQueryApInfoResponse(OpenApResultParamProxy result) => Log.Info("OnQueryApInfoResponse " + result?.status);
        public override void OnCloseApRequest() => Log.Info("OnCloseApRequest");
        public override void OnSyncImageRequest(MediaImageParamProxy result) => Log.Info("OnSyncImageRequest " + result?.path);
        public override void OnSyncFileTransferFailRequest(FileTransferFailParamProxy result) => Log.Error($"OnSyncFileTransferFailRequest {result?.filePath} {result?.reason}");
        public override void OnSendSingleSuccess(string fileId, string sendPath, string savePath, int type) => Log.Info("OnSendSingleSuccess " + sendPath);
        public override void OnReceiveSingleSuccess(string fileId, string sendPath, string savePath, int type) => Log.Info("OnReceiveSingleSuccess " + savePath);
        public override void OnReceiveFile(int transportMode, string path, long fileSize, string packageName, string id) => Log.Info("OnReceiveFile " + path);
    }
}
