// Stands in for the exports of the native cast SDK: the creation of its session manager and the
// previews that decode the phone's video and audio streams and draw them into a window, plus the
// Win32 window handle type HWND__ of its headers. Nothing is decoded or drawn here: a preview
// handle only keeps what the preview was set up with, its mouse mode, where its content was
// moved and its registered mouse listener.
using System;
using System.Runtime.InteropServices;

internal struct HWND__
{
    public int unused;
}

internal static unsafe class Module1
{
    private struct PreviewWindow
    {
        public char* StreamNetAddr;
        public int Width, Height, Frequency, Channels, BitsPerSample;
        public HWND__* Parent;
        public uint MouseMode, ReparentMode, ReparentPort;
        public MouseListener* Mouse;
    }

    public static ITccpManager* GetTccpServer(TccpListener* listener)
    {
        return ITccpManager.New(listener);
    }

    public static void DestroyTccpServer(ITccpManager* manager)
    {
        ITccpManager.Delete(manager);
    }

    public static void* SetupPreview(char* streamNetAddr, int nWidth, int nHeight, int nFrequency, int nChannels, int nBitsPerSample, HWND__* pParent)
    {
        var preview = (PreviewWindow*)NativeMemory.AllocZeroed((nuint)sizeof(PreviewWindow));
        preview->StreamNetAddr = (char*)Marshal.StringToHGlobalUni(new string(streamNetAddr));
        preview->Width = nWidth;
        preview->Height = nHeight;
        preview->Frequency = nFrequency;
        preview->Channels = nChannels;
        preview->BitsPerSample = nBitsPerSample;
        preview->Parent = pParent;
        return preview;
    }

    public static void SendPreviewUIBCMessage(void* lpHandle, uint dwMsg, void* lpParam)
    {
        // Input for the phone goes out on the stream's back channel; there is no stream here.
    }

    public static void ClosePreview(void* lpHandle)
    {
        var preview = (PreviewWindow*)lpHandle;
        Marshal.FreeHGlobal((IntPtr)preview->StreamNetAddr);
        NativeMemory.Free(preview);
    }

    public static void UpdateSziePreview(void* lpHandle)
    {
        // Nothing is drawn, so there is no picture to fit to the parent window.
    }

    public static void RefreshPreview(void* lpHandle)
    {
        // Nothing is drawn, so there is nothing to redraw.
    }

    public static void ReparentPreviewContent(void* lpHandle, uint mode, uint toPort)
    {
        ((PreviewWindow*)lpHandle)->ReparentMode = mode;
        ((PreviewWindow*)lpHandle)->ReparentPort = toPort;
    }

    public static void SetMouseMode(void* lpHandle, uint mouseMode)
    {
        ((PreviewWindow*)lpHandle)->MouseMode = mouseMode;
    }

    public static void RegisterMouseListener(void* lpHandle, MouseListener* listener)
    {
        ((PreviewWindow*)lpHandle)->Mouse = listener;
    }

    public static void UnRegisterMouseListener(void* lpHandle)
    {
        ((PreviewWindow*)lpHandle)->Mouse = null;
    }
}
