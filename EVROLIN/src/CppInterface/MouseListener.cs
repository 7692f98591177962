using System;
using System.Windows;
using PreviewCli;

namespace EVROLIN.CppInterface
{
    /// <summary>
    /// Hands the preview's mouse events (game mode) to the callback it was built with, on the
    /// dispatcher: the SDK calls back on its own thread.
    /// </summary>
    public class MouseListener : IMouseListenerProxy
    {
        private readonly Action<MouseEventType, uint, long, long, short> callback;

        public MouseListener(Action<MouseEventType, uint, long, long, short> callback)
        {
            this.callback = callback;
        }

        public override void OnMouseEvent(MouseEventType type, uint flag, int x, int y, short zDelta)
        {
            Application.Current?.Dispatcher.BeginInvoke(() => callback(type, flag, x, y, zDelta));
        }
    }
}
