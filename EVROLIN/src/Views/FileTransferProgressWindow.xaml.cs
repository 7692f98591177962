/*
 * Topmost window at the bottom-right of the work area showing the transfer title, an "n/total"
 * text and a progress value. It uses itself as DataContext and raises PropertyChanged by hand when
 * these change. Type 1 picks the send title; any other type picks the receive title and delays
 * showing by one second. The isClose flag, set on close, stops the delayed show and the Loaded
 * activation from acting on a closed window. FileTransferCompleted closes the window, waiting one
 * more second when it has been open between one and two seconds.
 */
using EVROLIN;
using EVROLIN.CppInterface;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace EVROLIN.Views
{
    /// <summary>
    /// FileTransferProgressWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FileTransferProgressWindow : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string CurrentFileName { get; set; }
        public string FileProgress { get; set; }
        /// <summary>
        /// Receives the raw progress value from the handler, where 100 marks a finished file.
        /// </summary>
        public double TotalProgress { get; set; }
        DateTime startTime;
        bool needDelayShow;
        bool isClose = false;

        public FileTransferProgressWindow(int type)
        {
            InitializeComponent();

            // Sits 20 units in from the right edge and 21 up from the bottom of the primary screen
            // work area, which excludes the taskbar.
            Left = SystemParameters.WorkArea.Right - this.Width - 20;
            Top = SystemParameters.WorkArea.Bottom - this.Height - 21;
            Topmost = true;

            // Lets the XAML bindings read FileProgress and TotalProgress from this instance.
            this.DataContext = this;
            Loaded += FileTransferProgressWindow_Loaded;

            if (type == 1)
            {
                titleText.Text = CastLanguage.GetValue("TransferFileToPhoneTitleText");
            }
            else
            {
                titleText.Text = CastLanguage.GetValue("FileTransferToPcText");
            }
            startTime = DateTime.Now;
            // Only receive windows (type 2) wait before appearing.
            needDelayShow = type == 2;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Set before base.OnClosed, so the delayed Show and the Loaded handler already see it.
            isClose = true;
            base.OnClosed(e);
        }

        public void UpdateProgress(string fileName, string fileProgress, double totalProgress, string fileSavePath)
        {
            // The count text is only raised when it changes; TotalProgress is raised on every
            // call.
            if (FileProgress != fileProgress)
            {
                FileProgress = fileProgress;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FileProgress"));
            }
            TotalProgress = totalProgress;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TotalProgress"));
            string cast_transferProgress = CastLanguage.GetValue("TransferFileToPCTitleText");
            // Each update replaces the title chosen in the constructor with this resource, minus
            // its "%1$s/%2$s" placeholder, because the count is shown through FileProgress.
            titleText.Text = cast_transferProgress.Replace("%1$s/%2$s", string.Empty);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("titleText"));
        }

        private void FileTransferProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (isClose)
            {
                return;
            }
            Activate();
        }

        /// <summary>
        /// Declared with new, so the delay only applies when Show is called through a
        /// FileTransferProgressWindow reference, not through a Window reference.
        /// </summary>
        public new void Show()
        {
            if (needDelayShow)
            {
                Task.Delay(1000).ContinueWith(t =>
                {
                    // A window closed during the delay, such as a receive that finished within a
                    // second, is never shown, because showing a closed WPF window throws.
                    if (isClose)
                    {
                        return;
                    }
                    try
                    {
                        // The continuation runs off the UI thread, so Show is marshalled through
                        // the Dispatcher; any exception from the invoke is swallowed.
                        Dispatcher.Invoke(base.Show);
                    }
                    catch { }
                });
            }
            else
            {
                base.Show();
            }
        }
        public new void Close()
        {
            base.Close();
        }

        //文件传输完成
        public void FileTransferCompleted()
        {
            TimeSpan s = DateTime.Now - startTime;
            SharedClass.Log.Info("文件传输完成,总时间:" + s.TotalSeconds.ToString());
            // Example: done after 1.5 s, the window closes one second later; done after 0.5 s or 3
            // s, it closes at once.
            if (s.TotalSeconds > 1 && s.TotalSeconds < 2)
            {
                Task.Delay(1000).ContinueWith(t =>
                {
                    Dispatcher.Invoke(Close);
                });
                return;
            }
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SharedClass.Log.Info("[文件传输]点击取消，关闭所有传输.");
            // Order matters: cancel in the proxy first, then close (which fires the handler's
            // reset), and only then notify the dispatcher.
            DependencyInjector.Retrieve<TccpProxy>().CancelFileTransfer();

            base.Close();

            EVROLIN.FilesTransfer.FileTransferDispatcher.Instance.OnFileTransferCancel(0);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing anywhere this handler is attached lets the user drag the window.
            DragMove();
        }
    }
}
