/*
 * A single reusable message window. Show creates the window on its first call and afterwards only
 * replaces its text, so at most one box is open at a time. Calls from worker threads are
 * marshalled to the application dispatcher. The static inMessageBox field holds the open box and
 * is cleared in the Closing handler, so the next Show builds a fresh window. Type 1 gives a
 * centered, 400 × 211, ownerless box that shows in the taskbar. Any other type is owned by the
 * main window and left out of the taskbar.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PcConnection.Views
{
    /// <summary>
    /// MessageBoxSingle.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxSingle : Window
    {
        private static object Content=null;
        /// <summary>
        /// Holds the open box. ShowMessage sets it, and it is cleared when that box starts closing
        /// or fails to come up.
        /// </summary>
        private static MessageBoxSingle inMessageBox = null;
        public MessageBoxSingle(int type)
        {
            InitializeComponent();
            Loaded += MessageBoxSingle_Loaded;
            // Type 1 boxes have no owner, so they are centered on the screen.
            if(type == 1)
            {
                WindowStartupLocation= WindowStartupLocation.CenterScreen;
            }
            else
            {
                ShowInTaskbar = false;
            }
        }

        private async void MessageBoxSingle_Loaded(object sender, RoutedEventArgs e)
        {
            // Topmost is held for half a second so the new box comes to the front, then released
            // so it does not stay above other windows.
            Topmost = true;
            await Task.Delay(500);
            Topmost= false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SetContent(string text)
        {
            textBlock.Text = text;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        public static void Show<T>()
        {

        }

        public static void Show(string message,int type=0)
        {
            // Runs directly on the UI thread; otherwise it blocks on Dispatcher.Invoke until the
            // box is shown.
            if (CheckAccess())
            {
                ShowMessage(message,type);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => {
                    ShowMessage(message,type);
                });
            }
        }

        /// <summary>
        /// The box shows no image; the message goes to the main window's box.
        /// </summary>
        public static void Show(string message, MessageBoxImage image)
        {
            Show(message);
        }

        private static void ShowMessage(string data,int type)
        {
            try
            {
                // An existing box is reused as it is, so its type, size and owner stay as first
                // created even if a later call passes another type.
                if (inMessageBox == null)
                {
                    inMessageBox = new MessageBoxSingle(type);
                    if(type == 1)
                    {
                        inMessageBox.Width = 400;
                        inMessageBox.Height = 211;
                    }
                    else
                    {
                        inMessageBox.Owner = Application.Current.MainWindow;
                    }
                    inMessageBox.Closing += InMessageBox_Closing;
                    inMessageBox.Show();
                }
                // SetContent runs on both paths, so a second message replaces the first instead of
                // opening another box.
                inMessageBox.SetContent(data);
            }
            catch (Exception ex)
            {
                SharedClass.Log.Error(ex);
                // A box that never came up must not block later messages.
                if (inMessageBox != null && !inMessageBox.IsVisible)
                    inMessageBox = null;
            }
        }

        static bool CheckAccess()
        {
            // True only on the thread that owns the application's dispatcher.
            return Application.Current.Dispatcher.Thread == Thread.CurrentThread;
        }

        public static void CloseBox()
        {
            if (inMessageBox == null) return;
            if (CheckAccess())
            {
                inMessageBox?.Close();
                // Activating the main window after the close hands focus back to it.
                Application.Current.MainWindow.Activate();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => {
                    inMessageBox?.Close();
                    Application.Current.MainWindow.Activate();
                });
            }
        }

        private static void InMessageBox_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the field here lets the next Show create a new window.
            inMessageBox = null;

            if (Content is IDisposable disposable)
                disposable.Dispose();
        }
    }
}
