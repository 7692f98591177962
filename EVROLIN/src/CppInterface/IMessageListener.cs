using System;
using PreviewCli;

namespace EVROLIN.CppInterface
{
    /// <summary>
    /// The SDK's callbacks as settable handlers; MessageListener runs each on the WPF dispatcher.
    /// </summary>
    public interface IMessageListener
    {
        Action TearDown { get; set; }
        Action TccpConnectSuccess { get; set; }
        Action<TccpVideoProxy> VideoPreview { get; set; }
        Action<TccpAudioProxy> AudioPlay { get; set; }
        Action<uint> StopPlay { get; set; }
        Action InitFileTransfer { get; set; }
        Action<long, long> OnGetStorageSizeEvent { get; set; }
        Action<string> OnClipboardContentEvent { get; set; }

        // 文件传输 (FileTransferDispatcher): fileId, sendPath, savePath, progress, type
        Action<string> FileInfoSyncRequest { get; set; }
        Action<string, string, string, int, int> SendFileProgress { get; set; }
        Action<string, string, string, int, int> ReceiveProgress { get; set; }
        Action<string, string, string, int> SendFail { get; set; }
        Action<string, string, string, int> ReceiveFail { get; set; }
        Action SendFileFinish { get; set; }
        Action ReceiveFileFinish { get; set; }
        Action<int> FileTransferCancel { get; set; }

        // 投屏窗口 (CastWindowManager)
        Action<uint, DisplayContentChangedProxy> RunningContentChanged { get; set; }
        Action<ToggleDisplayStatusProxy> ToggleDisplayStatus { get; set; }
        Action<int> NavModeChange { get; set; }
        Action<uint, uint, uint> VideoConfigChange { get; set; }
    }
}
