using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EVROLIN.Views;
using SharedClass;
using MotionAction = EVROLIN.InPut.AndroidMotioneventAction;

namespace EVROLIN
{
    /// <summary>
    /// Key-to-touch engine of game mode. A key map file is a JSON array of KeyData (JsonFile.cs);
    /// key is a Windows virtual-key code or a MouseKey, and data.type picks the mapping:
    /// 0 tap: a touch held at (relativeX/widthRatio, relativeY/heightRatio) while the key is down;
    /// 1 steer wheel: W/A/S/D push one touch from that centre by movingRadius/widthRatio;
    /// 2 view: mouse moves drag one touch from that centre, lifted and set again when it leaves
    /// the radius. Touches go out through call as ratios of the screen.
    /// </summary>
    public class InputConvert
    {
        public const int KEY_MAP_TAP = 0;
        public const int KEY_MAP_STEER_WHEEL = 1;
        public const int KEY_MAP_MOUSE_MOVE = 2;

        public event SendMouseEventCallback call;
        public bool isGameMode;

        private List<KeyData> keyMap = new List<KeyData>();
        // 按下中的触点: id -> 位置
        private readonly Dictionary<int, Point> touches = new Dictionary<int, Point>();
        private readonly CtrlSteerWheel steerWheel = new CtrlSteerWheel();
        private readonly CtrlMouseMove mouseMove = new CtrlMouseMove();

        public bool LoadKeyMap(string path)
        {
            var map = Json.ReadFile<List<KeyData>>(path);
            if (map == null || map.Count == 0)
            {
                Log.Error("LoadKeyMap failed: " + path);
                return false;
            }
            keyMap = map;
            return true;
        }

        public void KeyEvent(object sender, KeyEventArgs e)
        {
            if (e.IsRepeat)
            {
                return;
            }
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            OnKey(KeyInterop.VirtualKeyFromKey(key), e.IsDown);
        }

        public void KeyEvent(object sender, MouseButtonEventArgs e, int key)
        {
            OnKey(key, e.ButtonState == MouseButtonState.Pressed);
        }

        public void MouseClick(bool isDown, int key)
        {
            OnKey(key, isDown);
        }

        /// <summary>
        /// A wheel notch taps the entry mapped to M_WheelUp or M_WheelDown.
        /// </summary>
        public void MouseWheel(Point pos, short zDelta)
        {
            var key = (int)(zDelta > 0 ? MouseKey.M_WheelUp : MouseKey.M_WheelDown);
            OnKey(key, true);
            OnKey(key, false);
        }

        /// <summary>
        /// pos is the cursor in the preview; its moves are scaled by the window size.
        /// </summary>
        public void MouseEvent(ScreenViewProxy view, Point pos)
        {
            var map = Find(KEY_MAP_MOUSE_MOVE);
            if (!isGameMode || map == null)
            {
                return;
            }
            var center = Position(map.data);
            if (!mouseMove.touching)
            {
                mouseMove.touching = Touch(map.id, center, MotionAction.AMOTION_EVENT_ACTION_DOWN);
                mouseMove.lastConverPos = center;
                mouseMove.lastPos = pos;
                return;
            }
            var window = view.GetWindow();
            var next = new Point(mouseMove.lastConverPos.X + (pos.X - mouseMove.lastPos.X) / window.ActualWidth,
                mouseMove.lastConverPos.Y + (pos.Y - mouseMove.lastPos.Y) / window.ActualHeight);
            mouseMove.lastPos = pos;
            if ((next - center).Length > Radius(map.data))
            {
                // 拖到半径之外: 抬起, 下一次移动从中心重新按下
                Release(map.id);
                mouseMove.touching = false;
                return;
            }
            mouseMove.lastConverPos = next;
            Touch(map.id, next, MotionAction.AMOTION_EVENT_ACTION_MOVE);
        }

        /// <summary>
        /// Lifts every held touch, so none stays pressed on the phone.
        /// </summary>
        public void stopAllTouchID()
        {
            foreach (var id in touches.Keys.ToList())
            {
                Release(id);
            }
            mouseMove.touching = false;
            steerWheel.pressedUp = steerWheel.pressedDown = steerWheel.pressedLeft = steerWheel.pressedRight = false;
        }

        private void OnKey(int key, bool isDown)
        {
            if (!isGameMode)
            {
                return;
            }
            var wheel = Find(KEY_MAP_STEER_WHEEL);
            if (wheel != null && SetSteerKey(key, isDown))
            {
                UpdateSteerWheel(wheel);
                return;
            }
            foreach (var map in keyMap.Where(x => x.key == key && x.data?.type == KEY_MAP_TAP))
            {
                if (isDown)
                {
                    Touch(map.id, Position(map.data), MotionAction.AMOTION_EVENT_ACTION_DOWN);
                }
                else
                {
                    Release(map.id);
                }
            }
        }

        private bool SetSteerKey(int key, bool isDown)
        {
            switch (key)
            {
                case 'W': steerWheel.pressedUp = isDown; return true;
                case 'S': steerWheel.pressedDown = isDown; return true;
                case 'A': steerWheel.pressedLeft = isDown; return true;
                case 'D': steerWheel.pressedRight = isDown; return true;
            }
            return false;
        }

        private void UpdateSteerWheel(KeyData map)
        {
            steerWheel.touchKey = map.id;
            var direction = new Vector((steerWheel.pressedRight ? 1 : 0) - (steerWheel.pressedLeft ? 1 : 0),
                (steerWheel.pressedDown ? 1 : 0) - (steerWheel.pressedUp ? 1 : 0));
            if (direction.Length == 0)
            {
                Release(map.id);
                return;
            }
            direction.Normalize();
            var center = Position(map.data);
            if (!touches.ContainsKey(map.id))
            {
                Touch(map.id, center, MotionAction.AMOTION_EVENT_ACTION_DOWN);
            }
            Touch(map.id, center + direction * Radius(map.data), MotionAction.AMOTION_EVENT_ACTION_MOVE);
        }

        /// <summary>
        /// Down starts a touch (at most MULTI_TOUCH_MAX_NUM at once), move and up need a held one.
        /// </summary>
        private bool Touch(int id, Point pos, MotionAction action)
        {
            if (action == MotionAction.AMOTION_EVENT_ACTION_DOWN)
            {
                if (touches.ContainsKey(id) || touches.Count >= InPut.MULTI_TOUCH_MAX_NUM)
                {
                    return false;
                }
            }
            else if (!touches.ContainsKey(id))
            {
                return false;
            }
            if (action == MotionAction.AMOTION_EVENT_ACTION_UP)
            {
                touches.Remove(id);
            }
            else
            {
                touches[id] = pos;
            }
            call?.Invoke(id, pos, (int)action);
            return true;
        }

        private void Release(int id)
        {
            if (touches.TryGetValue(id, out var pos))
            {
                Touch(id, pos, MotionAction.AMOTION_EVENT_ACTION_UP);
            }
        }

        private KeyData Find(int type)
        {
            return keyMap.FirstOrDefault(x => x.data?.type == type);
        }

        private static Point Position(Data data)
        {
            return new Point((double)data.relativeX / data.widthRatio, (double)data.relativeY / data.heightRatio);
        }

        private static double Radius(Data data)
        {
            return (double)data.movingRadius / data.widthRatio;
        }
    }
}
