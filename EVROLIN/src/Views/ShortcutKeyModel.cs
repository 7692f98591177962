/*
 * Describes a shortcut as modifier flags plus an optional key, or as the right mouse button.
 * ShortcutKeyConfig pairs it with an action, and that pair is the shape read from and saved to the
 * JSON config.
 */
using System;
using System.Windows.Input;

namespace EVROLIN.Views
{
    public struct ShortcutKeyModel
    {
        public ModifierKeys Modifiers;
        public Key? Key;
        public bool RightButton;
        /// <summary>
        /// Any two right-button models are equal whatever their keys. Otherwise modifiers and key
        /// must both match, with a null key equal only to a null key.
        /// </summary>
        public bool Equals(ShortcutKeyModel other)
        {
            if (RightButton && other.RightButton) return true;
            if (this.Modifiers == other.Modifiers && this.Key == other.Key)
                return true;
            return false;
        }

        public bool IsNullValue()
        {
            // A right-button shortcut is never empty. Otherwise empty means no modifiers and a
            // null key, so a model holding Key.None counts as set.
            if (RightButton)
                return false;
            return Modifiers == ModifierKeys.None && Key == null;
        }

        /// <summary>
        /// Flags are rendered through Enum.ToString. Shift|Alt with G gives "Alt, Shift", which
        /// becomes "Alt+Shift+G". Escape shows "ESC" regardless of modifiers, and a key with no
        /// modifiers shows alone, as "F8".
        /// </summary>
        public override string ToString()
        {
            if (RightButton)
            {
                return "Mouse Right";
            }
            if (Key == null)
            {
                if (Modifiers == ModifierKeys.Control)
                    return "Shift+MouseWheel";
                if (Modifiers == ModifierKeys.Alt)
                    return "Shift+MouseLeft";
            }
            if (Key == System.Windows.Input.Key.Escape)
                return "ESC";
            if (this.Modifiers == ModifierKeys.None)
            {
                return Key == null ? "" : Key.ToString();
            }
            return string.Format("{0}+{1}", Modifiers.ToString().Replace(", ", "+").Replace("Control", "Ctrl"), Key);
        }
    }
    public class ShortcutKeyConfig
    {
        public ShortcutKeyAction KeyAction { get; set; }
        public ShortcutKeyModel KeyModel { get; set; }
        /// <summary>
        /// Set by ShortcutKeyItemModel's conflict check through IsShortcutKeyConflict.
        /// </summary>
        public bool IsSystemKeyConflict { get; set; }
        public ShortcutKeyConfig() { }
        public ShortcutKeyConfig(ShortcutKeyAction keyAction)
        {
            this.KeyAction = keyAction;
            // Starts with the action's default from ShortcutKeyMapping; the parameterless
            // constructor leaves an empty model.
            this.KeyModel = ShortcutKeyMapping.GetDefaultShortcutKey(keyAction);
        }
    }
}
