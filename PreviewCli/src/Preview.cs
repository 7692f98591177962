/*
 * Managed wrappers over a native preview and TCCP layer. Plain data classes hold the fields of
 * headers, video, audio, notifications, files, access points and display events. Abstract listener
 * classes declare the callbacks a subclass implements to receive those events. ITccpManagerProxy
 * and Preview hold raw native pointers and call ReleaseNative when disposed explicitly. Preview
 * turns each IntPtr handle into a raw pointer and passes it to the matching Module1 function
 * without any managed check, so an invalid handle reaches native code as is.
 */
using System;
using System.Runtime.InteropServices;

namespace PreviewCli
{
    /// <summary>
    /// Carries a one-byte type and a 32-bit size. Several command proxies below each own one
    /// through a readonly sHeader field.
    /// </summary>
    public class TccpHeaderProxy
    {
        public byte byType;
        public uint dwSize;

        public TccpHeaderProxy()
        {
        }
    }

    public class TccpVideoProxy
    {
        public ushort wPort;
        public ushort wEventPort;
        public ushort wWidth;
        public ushort wHeight;
        public ushort wType;
        public ushort wRotation;
        public ushort currentNavMode;
        public string extra;
        /// <summary>
        /// Because the header is created along with its owner, sHeader is never null. The field is
        /// readonly, so the reference cannot be swapped, but its byType and dwSize can still be
        /// assigned.
        /// </summary>
        public readonly TccpHeaderProxy sHeader = new TccpHeaderProxy();

        public TccpVideoProxy()
        {
        }
    }

    public class TccpAudioProxy
    {
        public ushort wPort;
        public readonly TccpHeaderProxy sHeader = new TccpHeaderProxy();

        public TccpAudioProxy()
        {
        }
    }

    public class TccpRotateScreenProxy
    {
        public ushort wID;
        public readonly TccpHeaderProxy sHeader = new TccpHeaderProxy();

        public TccpRotateScreenProxy()
        {
        }
    }

    public class TccpSystemCommandProxy
    {
        public byte byCmdId;
        public readonly TccpHeaderProxy sHeader = new TccpHeaderProxy();

        public TccpSystemCommandProxy()
        {
        }
    }

    public class TccpNotifyProxy
    {
        public string sTitle;
        public string sMessage;
        public uint dwID;
        /// <summary>
        /// Raw handle values kept as IntPtr. This class neither owns nor frees them.
        /// </summary>
        public IntPtr icon;
        public uint time;
        public IntPtr largeIcon;

        public TccpNotifyProxy()
        {
        }
    }

    public class TccpOpenNotifyProxy
    {
        public uint dwID;
        public readonly TccpHeaderProxy sHeader = new TccpHeaderProxy();

        public TccpOpenNotifyProxy()
        {
        }
    }

    public class TccpFileProxy
    {
        public ushort wTag;
        public uint dwSize;
        public uint dwNameLength;
        public readonly TccpHeaderProxy sHeader = new TccpHeaderProxy();

        public TccpFileProxy()
        {
        }
    }

    /// <summary>
    /// isPause travels with reason and displayId so one callback can report either direction of the
    /// toggle.
    /// </summary>
    public class ToggleDisplayStatusProxy
    {
        public int reason;
        public int displayId;
        public bool isPause;

        public ToggleDisplayStatusProxy()
        {
        }
    }

    public class DragInfoProxy
    {
        public int type;
        public string uri;
        public string thumbnail;
        public string format;
        public string name;

        public DragInfoProxy()
        {
        }
    }

    public class DisplayContentChangedProxy
    {
        public string appName;
        public string packageName;
        public string iconBase64;
        public bool canReparent;
        public IntPtr icon;
        public int appType;

        public DisplayContentChangedProxy()
        {
        }
    }

    public class OpenApResultParamProxy
    {
        public string ssid;
        public string password;
        public int status;

        public OpenApResultParamProxy()
        {
        }
    }

    public class MediaImageParamProxy
    {
        public string thumbnail;
        public string path;
        public IntPtr icon;

        public MediaImageParamProxy()
        {
        }
    }

    public class FileTransferFailParamProxy
    {
        public string filePath;
        public int reason;

        public FileTransferFailParamProxy()
        {
        }
    }

    /// <summary>
    /// Every member is abstract, so a concrete listener must override all callbacks, even ones it
    /// ignores. Because it is a class and not an interface, a listener subclass cannot derive from
    /// any other base class.
    /// </summary>
    public abstract class ITccpListenerProxy
    {
        public abstract void OnVideoPreview(TccpVideoProxy tccpVideoProxy);
        public abstract void OnAudioPlay(TccpAudioProxy tccpAudioProxy);
        /// <summary>
        /// The MarshalAs attribute asks for a one-byte boolean in the native signature, instead of
        /// the four-byte Win32 BOOL used by default.
        /// </summary>
        public abstract void OnRotateScreen(uint wId, uint dwOrientation, [MarshalAs(UnmanagedType.U1)] bool rotateWindow);
        public abstract void OnVideoConfigChange(uint wPort, uint width, uint height);
        public abstract void OnMsgNotify(TccpNotifyProxy tccpNotifyProxy);
        public abstract void OnTearDown();
        public abstract void OnTccpConnectSuccess();
        public abstract void OnTccpConnectFail();
        public abstract void OnToggleDisplayStatus(ToggleDisplayStatusProxy toggleStatus);
        public abstract void OnStopPlay(uint port);
        public abstract void OnFileInfoSyncRequest(string dragInfo);
        public abstract void OnRunningContentChanged(uint port, DisplayContentChangedProxy param);
        public abstract void OnGetWallpaperName(string wallpaperName);
        public abstract void OnAdClipboardContentEvent(string content);
        public abstract void OnNavModeChange(int navMode);
        /// <summary>
        /// Both sizes are 64-bit, so totals above 4 GiB fit without overflow.
        /// </summary>
        public abstract void OnGetStorageSize(long usedSize, long totalSize);
        public abstract void OnGetCastWindowCount(int count);
        public abstract void OnOpenApResult(OpenApResultParamProxy result);
        public abstract void OnQueryApInfoResponse(OpenApResultParamProxy result);
        public abstract void OnCloseApRequest();
        public abstract void OnSyncImageRequest(MediaImageParamProxy result);
        public abstract void OnSyncFileTransferFailRequest(FileTransferFailParamProxy result);
        public abstract void OnInitFileTransfer();
        /// <summary>
        /// Progress callbacks carry both sendPath and savePath together with a fileId, so one
        /// handler can follow several concurrent transfers.
        /// </summary>
        public abstract void OnReceiveProgress(string fileId, string sendPath, string savePath, int progress, int type);
        public abstract void OnSendFileProgress(string fileId, string sendPath, string savePath, int progress, int type);
        public abstract void OnSendSingleSuccess(string fileId, string sendPath, string savePath, int type);
        public abstract void OnReceiveSingleSuccess(string fileId, string sendPath, string savePath, int type);
        public abstract void OnSendFail(string fileId, string sendPath, string savePath, int type);
        public abstract void OnReceiveFail(string fileId, string sendPath, string savePath, int type);
        public abstract void OnSendFileFinish();
        public abstract void OnReceiveFileFinish();
        public abstract void OnFileTransferCancel(int type);
        public abstract void OnReceiveFile(int transportMode, string path, long fileSize, string packageName, string id);

        public ITccpListenerProxy()
        {
        }
    }

    public partial class ITccpManagerProxy : IDisposable
    {
        /// <summary>
        /// Unmanaged pointers that the garbage collector does not track. They are released only
        /// along the explicit Dispose path below.
        /// </summary>
        private unsafe ITccpManager* iTccpManager;
        private unsafe TccpListener* pTccpListener;

        protected virtual void Dispose(bool disposing)
        {
            // When disposing is false, ReleaseNative is not called from here, so the native
            // pointers are left as they are.
            if (disposing)
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // The native state has already been released through Dispose(true), so finalization is
            // suppressed and no later Dispose(false) pass runs for this object.
            GC.SuppressFinalize(this);
        }
    }

    public abstract class IMouseListenerProxy
    {
        /// <summary>
        /// Coordinates are signed, so positions left of or above the origin can arrive as negative
        /// values.
        /// </summary>
        public abstract void OnMouseEvent(MouseEventType type, uint flag, int x, int y, short zDelta);

        public IMouseListenerProxy()
        {
        }
    }

    public partial class Preview : IDisposable
    {
        /// <summary>
        /// Native listener pointer, kept alongside the preview handles and likewise outside
        /// garbage-collector tracking.
        /// </summary>
        private unsafe MouseListener* mouseListener;

        /// <summary>
        /// Returns the native preview pointer cast to IntPtr. The other methods in this class take
        /// a handle of this kind. pParent is reinterpreted as a window handle, so IntPtr.Zero
        /// becomes a null HWND.
        /// </summary>
        public unsafe IntPtr SetupPreviewProxy(string streamNetAddr, int nWidth, int nHeight, int nFrequency, int nChannels, int nBitsPerSample, IntPtr pParent)
        {
            // Copies the managed string into an unmanaged, null-terminated UTF-16 buffer so the
            // native side can read it as a wide-character pointer; the native side keeps its own
            // copy, so the buffer is freed once SetupPreview returns.
            IntPtr address = Marshal.StringToHGlobalUni(streamNetAddr);
            IntPtr handle = (IntPtr)Module1.SetupPreview((char*)address.ToPointer(), nWidth, nHeight, nFrequency, nChannels, nBitsPerSample, (HWND__*)pParent.ToPointer());
            Marshal.FreeHGlobal(address);
            return handle;
        }

        public unsafe void SendPreviewUIBCMessageProxy(IntPtr lpHandle, int dwMsg, IntPtr lpParam)
        {
            // dwMsg is cast from int to uint without checking. A negative value wraps, for example
            // -1 becomes 4294967295 and -2 becomes 4294967294.
            Module1.SendPreviewUIBCMessage(lpHandle.ToPointer(), (uint)dwMsg, lpParam.ToPointer());
        }

        public unsafe void CloseViewProxy(IntPtr lpHandle)
        {
            // Only the native call takes effect here. The lpHandle value held by the caller is
            // unchanged afterwards and still points at the closed preview.
            Module1.ClosePreview(lpHandle.ToPointer());
        }

        public unsafe void UpdateSizePreviewProxy(IntPtr lpHandle)
        {
            Module1.UpdateSziePreview(lpHandle.ToPointer());
        }

        public unsafe void RefreshPreviewProxy(IntPtr lpHandle)
        {
            Module1.RefreshPreview(lpHandle.ToPointer());
        }

        public unsafe void ReparentPreviewContentProxy(IntPtr lpHandle, uint mode, uint toPort)
        {
            // mode and toPort go to native code unchecked. Their meaning is defined entirely by
            // ReparentPreviewContent.
            Module1.ReparentPreviewContent(lpHandle.ToPointer(), mode, toPort);
        }

        public unsafe void SetMouseModeProxy(IntPtr lpHandle, uint mouseMode)
        {
            // mouseMode is passed through unchanged as an unsigned value.
            Module1.SetMouseMode(lpHandle.ToPointer(), mouseMode);
        }

        public unsafe void UnRegisterMouseListenerProxy(IntPtr lpHandle)
        {
            // Unregistration is keyed only by the preview handle. No listener object is passed.
            Module1.UnRegisterMouseListener(lpHandle.ToPointer());
        }

        /// <summary>
        /// Same pattern as ITccpManagerProxy. Native resources are released only when disposing is
        /// true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
        }

        public void Dispose()
        {
            // Callers must invoke this explicitly, or through a using block, for ReleaseNative to
            // run.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
