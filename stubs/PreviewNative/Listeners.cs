// Stands in for the native listener classes of the cast SDK's C++ side: TccpListener carries the
// session manager's events to the managed ITccpListenerProxy, MouseListener carries a preview's
// mouse events to the managed IMouseListenerProxy. Each holds its managed listener through a
// GCHandle, as the native class holds it through a gcroot. Internal, so that the managed
// MouseListener of a caller is never hidden by this one.
using System;
using System.Runtime.InteropServices;
using PreviewCli;

internal unsafe struct TccpListener
{
    private IntPtr proxy;

    public static TccpListener* New(ITccpListenerProxy proxy)
    {
        var listener = (TccpListener*)NativeMemory.AllocZeroed((nuint)sizeof(TccpListener));
        listener->proxy = GCHandle.ToIntPtr(GCHandle.Alloc(proxy));
        return listener;
    }

    public static void Delete(TccpListener* listener)
    {
        GCHandle.FromIntPtr(listener->proxy).Free();
        NativeMemory.Free(listener);
    }

    private ITccpListenerProxy Proxy => (ITccpListenerProxy)GCHandle.FromIntPtr(proxy).Target;

    public void OnTccpConnectSuccess()
    {
        Proxy.OnTccpConnectSuccess();
    }

    public void OnTccpConnectFail()
    {
        Proxy.OnTccpConnectFail();
    }
}

internal unsafe struct MouseListener
{
    private IntPtr proxy;

    public static MouseListener* New(IMouseListenerProxy proxy)
    {
        var listener = (MouseListener*)NativeMemory.AllocZeroed((nuint)sizeof(MouseListener));
        listener->proxy = GCHandle.ToIntPtr(GCHandle.Alloc(proxy));
        return listener;
    }

    public static void Delete(MouseListener* listener)
    {
        GCHandle.FromIntPtr(listener->proxy).Free();
        NativeMemory.Free(listener);
    }
}
