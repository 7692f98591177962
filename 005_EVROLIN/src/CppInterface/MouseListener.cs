using System;
using PreviewCli;

namespace EVROLIN.CppInterface
{
    /// <summary>
    /// Hands the preview's mouse events (game mode) to the callback it was built with.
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
            callback(type, flag, x, y, zDelta);
        }
    }
}
