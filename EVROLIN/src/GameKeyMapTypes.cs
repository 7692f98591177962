using System.Runtime.InteropServices;
using System.Windows;

namespace EVROLIN
{
    /// <summary>
    /// Receives a touch for the phone: id, position as ratios of the screen (0..1), and an
    /// InPut.AndroidMotioneventAction.
    /// </summary>
    public delegate void SendMouseEventCallback(int id, Point pos, int action);

    /// <summary>
    /// The screen view that game mode focuses and whose IME it switches.
    /// </summary>
    public interface IGameKeyMap
    {
        bool Focus();

        void SetInputImeState(bool isEnabled);
    }

    /// <summary>
    /// Mouse buttons as key codes of the key map; the buttons carry their Windows virtual-key codes.
    /// </summary>
    public enum MouseKey
    {
        M_Left = 0x01,
        M_Right = 0x02,
        M_Middle = 0x04,
        M_WheelUp = 0x100,
        M_WheelDown = 0x101,
    }

    /// <summary>
    /// Kind of the app in front on the phone (DisplayContentChangedProxy.appType).
    /// </summary>
    public enum AppType
    {
        APP_TYPE_GAME = 4,
    }

    public class Mouse
    {
        /// <summary>
        /// Cursor modes of Preview.SetMouseModeProxy; game mode flips between 0 and 1.
        /// </summary>
        public enum MouseModeStates : uint
        {
            Absolute = 0,
            AbsoluteNoShow = 1,
        }
    }

    /// <summary>
    /// One touch of the key mapping, sent to the phone as UIBC message 4100.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GameKeymapEvent
    {
        public int id;
        public double xRatio;
        public double yRatio;
        public int zDelta;
        public int action;
    }

    public enum GetWindowLongFields
    {
        GWL_EXSTYLE = -20,
    }

    public enum ExtendedWindowStyles
    {
        WS_EX_TOOLWINDOW = 0x00000080,
        WS_EX_APPWINDOW = 0x00040000,
    }
}
