/*
 * Keeps at most one message window, held in a static field. Show creates the window when none
 * exists and otherwise only replaces its text. CloseBox closes it and reactivates the main window.
 * Both entry points may be called from any thread and marshal to the application dispatcher when
 * needed. The Closing handler clears the field, so after the user or CloseBox closes the window
 * the next Show builds a fresh one.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EVROLIN.Views
{
    /// <summary>
    /// MessageBoxSingle.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxSingle : Window
    {
        private static MessageBoxSingle inMessageBox;

        public MessageBoxSingle(string text)
        {
            InitializeComponent();
            textBlock.Text = text;
            this.Loaded += MessageBoxSingle_Loaded;

        }

        private async void MessageBoxSingle_Loaded(object sender, RoutedEventArgs e)
        {
            // Topmost for 300 ms to bring the window to the front, then released so it does not
            // stay above other windows.
            Topmost = true;
            await Task.Delay(300);
            Topmost = false;
        }

        public void SetContent(string text)
        {
            textBlock.Text = text;
        }

        /// <summary>
        /// 展示文字，若展示的等待框已存在则仅更换文本内容
        /// </summary>
        /// <param name="message">展示的文本内容</param>
        /// <param name="type">保持默认</param>
        public static void Show(string message, int type = 0)
        {
            if (CheckAccess())
            {
                ShowMessage(message, type);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ShowMessage(message, type);
                });
            }
        }

        private static void ShowMessage(string data, int type)
        {
            if (inMessageBox == null)
            {
                inMessageBox = new MessageBoxSingle(data);
                inMessageBox.Closing += InMessageBox_Closing;
                inMessageBox.Show();
            }
            // Runs for new and existing windows alike.
            inMessageBox.SetContent(data);
        }

        private static bool CheckAccess()
        {
            // True when called on the thread that owns the application's dispatcher.
            return Application.Current.Dispatcher.Thread == System.Threading.Thread.CurrentThread;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void CloseBox()
        {
            // Nothing to do when no window is open.
            if (inMessageBox == null)
            {
                return;
            }
            if (CheckAccess())
            {
                inMessageBox?.Close();
                Application.Current.MainWindow.Activate();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    inMessageBox?.Close();
                    Application.Current.MainWindow.Activate();
                });
            }
        }

        private static void InMessageBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            inMessageBox = null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the user move the window by dragging; it works here because the left
            // button is down.
            DragMove();
        }
    }
}
