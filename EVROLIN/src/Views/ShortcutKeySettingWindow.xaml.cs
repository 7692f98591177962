/*
 * Code-behind for a window listing every shortcut setting. Selecting a row enters edit mode by
 * creating a ShortcutKeyEventHelper on the window. The next captured combination is assigned to
 * the selected row and removed from every other row. The list is then saved through
 * ShortcutKeyMapping.Instance and the selection is cleared, which leaves edit mode. Reset restores
 * the defaults and rebinds the list, and a window-procedure hook watches for a registered hotkey
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace EVROLIN.Views
{
    public partial class ShortcutKeySettingWindow : Window
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern bool UnregisterHotKey(IntPtr hWnd, int id);
        private const int MOD_CTRL = 0x0002;
        private const int WM_HOTKEY = 0x0311;
        private IntPtr hWnd;
        private HwndSource _hwndSource;
        /// <summary>
        /// Shared by RegisterHotKey, the WM_HOTKEY check and UnregisterHotKey; all three must use
        /// the same id.
        /// </summary>
        private int _hotKeyId = 1;
        /// <summary>
        /// Non-null exactly while edit mode is active; other handlers test it to know whether keys
        /// are being captured.
        /// </summary>
        private ShortcutKeyEventHelper shortcutKeyEventHelper = null;
        private ScrollViewer scrollViewer;
        public List<ShortcutKeyItemModel> ShortcutKeyModels { get; set; }
        public ShortcutKeySettingWindow()
        {
            InitializeComponent();
            ShortcutKeyModels = ShortcutKeyMapping.Instance.GetKeyMappingModels();
            listBox.ItemsSource = ShortcutKeyModels;
            this.DataContext = this;
            listBox.SelectionChanged += ListBox_SelectionChanged;
            Title = CastLanguage.GetValue("HotKeyTitle_1");
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Any exception during reset is swallowed; if it happens before rebinding, the old
            // rows stay on screen.
            try
            {
                ShortcutKeyMapping.Instance.UpdateConfig(null);
                ShortcutKeyModels = ShortcutKeyMapping.Instance.GetKeyMappingModels();
                // ShortcutKeyModels is a plain List, so ItemsSource is cleared and reassigned to
                // make the ListBox show the new rows.
                this.listBox.ItemsSource = null;
                this.listBox.ItemsSource = ShortcutKeyModels;
            }
            catch { }
        }

        private void ShortcutKeySettingWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // 在窗口关闭时取消注册全局快捷键
            UnregisterGlobalHotKey();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists only once the source is initialized, so the hook is added
            // here rather than in the constructor.
            hWnd = new WindowInteropHelper(this).Handle;
            _hwndSource = HwndSource.FromHwnd(hWnd);
            _hwndSource.AddHook(new HwndSourceHook(WndProc));
        }

        private void RegisterGlobalHotKey(ModifierKeys modifier, Key key)
        {
            // ModifierKeys values pass straight through as RegisterHotKey flags, because Alt=1,
            // Control=2 and Shift=4 match the Win32 MOD_ values.
            uint modifierKeys = (uint)modifier;
            uint virtualKey = (uint)KeyInterop.VirtualKeyFromKey(key);

            if (!RegisterHotKey(hWnd, _hotKeyId, modifierKeys, virtualKey))
            {
                // 注册快捷键失败
                Console.WriteLine($"Failed to register hotkey. Error: {System.Runtime.InteropServices.Marshal.GetLastWin32Error()}");
            }
        }
        delegate IntPtr WndProcDelegate(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled);
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only the hotkey message with this id is noticed, and it is only logged. Handled
            // stays false, so every message continues to default processing.
            if (msg == WM_HOTKEY && wParam.ToInt32() == _hotKeyId)
            {
                // 快捷键被触发时的响应逻辑
                Console.WriteLine("全局快捷键Ctrl+Shift+X被触发！");
            }

            return IntPtr.Zero;
        }

        private void UnregisterGlobalHotKey()
        {
            if (_hotKeyId != 0 && hWnd != IntPtr.Zero)
            {
                UnregisterHotKey(hWnd, _hotKeyId);
            }
        }
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking keys handled stops the list's own keyboard navigation. The window-level
            // preview handler tunnels first, so ShortcutKeyEventHelper still sees each key.
            e.Handled = true;
        }
        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks reach the list, so a single click never selects a row or starts
            // edit mode.
            if (e.ClickCount != 2)
                e.Handled = true;
        }
        private void ShortcutKeyEventHelper_KeyChanged(ShortcutKeyModel _keyModel)
        {
            // Bare Escape cancels editing instead of being assigned, so this handler never gives a
            // row plain Escape.
            if (_keyModel.Modifiers == ModifierKeys.None && _keyModel.Key == Key.Escape)
            {
                listBox.SelectedIndex = -1;
                return;
            }
            var selectKeyModel = listBox.SelectedItem as ShortcutKeyItemModel;
            if (selectKeyModel != null)
            {
                // A combination stays on one row only. Every row whose model matches under
                // ShortcutKeyModel.Equals is cleared first; with the defaults, assigning Alt+M to
                // ControlCenter empties MultitaskingView.
                foreach (var item in ShortcutKeyModels.FindAll(x => x.KeyModel.Equals(_keyModel)))
                {
                    item.UpdateShortcutKey(new ShortcutKeyModel());
                }
                selectKeyModel.UpdateShortcutKey(_keyModel);
                // Saving rebuilds the lookup dictionary. Clearing the selection then fires
                // SelectionChanged, which disposes the helper while its KeyChanged event is still
                // running.
                ShortcutKeyMapping.Instance.UpdateConfig(ShortcutKeyModels);
                this.listBox.SelectedIndex = -1;
            }

        }
        void OnSelectedChanged()
        {
            OnEditModelChanged(this.listBox.SelectedIndex != -1);
        }
        void OnEditModelChanged(bool _isEditModel)
        {
            if (_isEditModel)
            {
                if (shortcutKeyEventHelper == null)
                {
                    this.listBox.Focusable = false;
                    this.listBox.PreviewMouseWheel += ListBox_PreviewMouseWheel;
                    shortcutKeyEventHelper = new ShortcutKeyEventHelper(this);
                    shortcutKeyEventHelper.KeyChanged += ShortcutKeyEventHelper_KeyChanged;
                }
            }
            else
            {
                if (shortcutKeyEventHelper == null)
                    return;
                this.listBox.Focusable = true;
                this.listBox.PreviewMouseWheel -= ListBox_PreviewMouseWheel;
                // Unhooking the window's key events here means no captures arrive after leaving
                // edit mode.
                shortcutKeyEventHelper.Dispose();
                shortcutKeyEventHelper.KeyChanged -= ShortcutKeyEventHelper_KeyChanged;
                shortcutKeyEventHelper = null;
            }
        }
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectedChanged();
        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // While editing, the wheel event is left to normal handling. Otherwise it scrolls by
            // the raw delta, so one notch up (delta 120) lowers the offset by 120.
            if (shortcutKeyEventHelper != null)
                return;

            e.Handled = true;
            var _scrollViewer = (sender as ScrollViewer);
            _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - e.Delta);
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.listBox.SelectedIndex = -1;
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (scrollViewer == null)
            {
                // The ScrollViewer inside the ListBox's visual tree is looked up on first use and
                // cached.
                scrollViewer = FindChildOfType<ScrollViewer>(listBox);
            }
            // If no ScrollViewer is found, the first SplitLine row is brought into view instead of
            // using the button's offset.
            if (scrollViewer == null)
            {
                var model = ShortcutKeyModels.FirstOrDefault(x => x.KeyAction == ShortcutKeyAction.SplitLine);
                this.listBox.ScrollIntoView(model);
                return;
            }
            // Each radio button's Tag holds the vertical offset to jump to.
            var Y = Convert.ToInt32((sender as RadioButton).Tag);
            scrollViewer.ScrollToVerticalOffset(Y);
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        static T FindChildOfType<T>(DependencyObject parent) where T : DependencyObject
        {
            // Depth-first search in visual-tree order; returns the first match, or null when the
            // subtree has none.
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                if (child is T t)
                {
                    return t;
                }
                else
                {
                    var result = FindChildOfType<T>(child);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing the selection ends edit mode before DragMove, which needs the left button
            // still held.
            e.Handled = true;
            this.listBox.SelectedIndex = -1;
            this.DragMove();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void listBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
    }

}
