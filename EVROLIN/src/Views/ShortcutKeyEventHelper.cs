/*
 * Turns key presses in a window into shortcut combinations for a settings editor. The constructor
 * hooks the window's preview key events, and Dispose unhooks them, so a helper keeps listening
 * until disposed. Key-down filtering decides what counts as a combination, and OnKeyChanged
 * suppresses repeats. Key-up clears the last combination so the same one can be reported again.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace EVROLIN.Views
{
    public class ShortcutKeyEventHelper : IDisposable
    {
        private bool isEditMode = false;
        private Window window;

        /// <summary>
        /// Last reported combination; OnKeyChanged compares against it so auto-repeat while keys
        /// are held raises KeyChanged only once.
        /// </summary>
        private ShortcutKeyModel? lastEventKeyModel = null;

        public ShortcutKeyEventHelper(Window _window)
        {
            this.window = _window;
            window.PreviewKeyDown += Window_PreviewKeyDown;
            window.PreviewKeyUp += Window_PreviewKeyUp;
        }

        public void Dispose()
        {
            window.PreviewKeyDown -= Window_PreviewKeyDown;
            window.PreviewKeyUp -= Window_PreviewKeyUp;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete or Backspace reports the empty combination (None, Key.None), which
            // ShortcutKeyItemModel.ShortcutKeyText shows as blank.
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                OnKeyChanged(ModifierKeys.None, Key.None);
                return;
            }
            if (IsModifierKey(e.Key))
            {
                return;
            }
            // A bare key with no modifiers is ignored, except Escape, which passes through on its
            // own.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.None && e.Key != Key.Escape)
                return;

            Key key = e.Key;
            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey. For
            // example, Alt+M arrives as System/M and is reported as (Alt, M), while Alt alone is
            // dropped.
            if (e.Key == Key.System)
            {
                if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
                {
                    return;
                }
                key = e.SystemKey;
            }
            else if (e.Key == Key.ImeProcessed)
            {
                key = e.ImeProcessedKey;
            }

            OnKeyChanged(e.KeyboardDevice.Modifiers, key);
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            lastEventKeyModel = null;
        }
        public event Action<ShortcutKeyModel> KeyChanged;
        private void OnKeyChanged(ModifierKeys modifiers, Key key)
        {
            if (lastEventKeyModel != null && lastEventKeyModel.Value.Modifiers == modifiers && lastEventKeyModel.Value.Key == key)
                return;
            if (modifiers == ModifierKeys.Alt && key == Key.System)
                return;
            this.lastEventKeyModel = new ShortcutKeyModel
            {
                Modifiers = modifiers,
                Key = key,
            };
            KeyChanged?.Invoke(lastEventKeyModel.Value);
        }

        private bool IsModifierKey(Key keyPressed)
        {
            // 检查按下的键是否为组合键（Ctrl、Shift、Alt）
            // 返回布尔值表示按下的键是否为组合键
            return keyPressed == Key.LeftCtrl || keyPressed == Key.RightCtrl ||
                   keyPressed == Key.LeftShift || keyPressed == Key.RightShift ||
                   keyPressed == Key.LeftAlt || keyPressed == Key.RightAlt;
        }
    }

}
