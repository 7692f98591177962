/*
 * Wraps a stored shortcut config so it can be shown and edited as a list row. It adds a localized
 * action name, a display text for the key, an editable flag, and a change-notifying conflict flag
 * backed by the base IsSystemKeyConflict. ActionName, ShortcutKeyText and IsEditable are excluded
 * from JSON.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using EVROLIN;
using System.Windows.Input;

namespace EVROLIN.Views
{
    public class ShortcutKeyItemModel : ShortcutKeyConfig, INotifyPropertyChanged
    {
        [JsonIgnore]
        public string ActionName
        {
            get
            {
                return GetActionName(KeyAction);
            }
        }
        [JsonIgnore]
        public string ShortcutKeyText
        {
            get
            {
                // An empty model (no modifiers, Key.None) shows as blank rather than through
                // ShortcutKeyModel.ToString.
                if (KeyModel.Key == Key.None && KeyModel.Modifiers == ModifierKeys.None)
                    return string.Empty;
                return KeyModel.ToString();
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void UpdateShortcutKey(ShortcutKeyModel _newKeyModel)
        {
            KeyModel = _newKeyModel;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShortcutKeyText)));
            // Mouse-button shortcuts return before the conflict check, so the previous conflict
            // flag stays as it was.
            if (KeyModel.RightButton)
                return;
            // Alt+Tab and Ctrl with C, V, X, Z, Y, A, S, F, N, W or T are flagged. Modifiers must
            // equal Control exactly, so Ctrl+S is flagged but Ctrl+Shift+S is not.
            if (KeyModel.Modifiers == ModifierKeys.Alt && KeyModel.Key == Key.Tab)
                IsShortcutKeyConflict = true;
            else if (KeyModel.Modifiers == ModifierKeys.Control &&
                (KeyModel.Key == Key.C || KeyModel.Key == Key.V || KeyModel.Key == Key.X || KeyModel.Key == Key.Z || KeyModel.Key == Key.Y || KeyModel.Key == Key.A || KeyModel.Key == Key.S || KeyModel.Key == Key.F || KeyModel.Key == Key.N || KeyModel.Key == Key.W || KeyModel.Key == Key.T))
                IsShortcutKeyConflict = true;
            else
                IsShortcutKeyConflict = false;
        }

        [JsonIgnore]
        public bool IsEditable { get; set; } = true;
        public ShortcutKeyItemModel(ShortcutKeyConfig config)
        {
            this.KeyAction = config.KeyAction;
            this.KeyModel = config.KeyModel;
            // HomeKey and BackKey rows are marked non-editable.
            if (this.KeyAction == ShortcutKeyAction.HomeKey || this.KeyAction == ShortcutKeyAction.BackKey)
                this.IsEditable = false;
        }

        public bool IsShortcutKeyConflict
        {
            get => IsSystemKeyConflict;
            set
            {
                if (this.IsSystemKeyConflict == value)
                    return;
                this.IsSystemKeyConflict = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsShortcutKeyConflict)));
            }
        }
        string GetActionName(ShortcutKeyAction action)
        {
            // Localized text is looked up by the action's enum name; for example, HomeKey uses the
            // key KeyName_HomeKey.
            return CastLanguage.GetValue($"KeyName_{action.ToString()}");
        }
    }
}
