using System;

namespace PreviewCli
{
    public partial class Preview
    {
        public Preview()
        {
        }

        /// <summary>
        /// Attaches listener to the preview identified by lpHandle; the preview then reports its
        /// mouse events to it. A listener registered before is released.
        /// </summary>
        public unsafe void RegisterMouseListenerProxy(IntPtr lpHandle, IMouseListenerProxy listener)
        {
            MouseListener* previous = mouseListener;
            mouseListener = MouseListener.New(listener);
            Module1.RegisterMouseListener(lpHandle.ToPointer(), mouseListener);
            if (previous != null)
            {
                MouseListener.Delete(previous);
            }
        }

        private unsafe void ReleaseNative()
        {
            if (mouseListener != null)
            {
                MouseListener.Delete(mouseListener);
                mouseListener = null;
            }
        }
    }
}
