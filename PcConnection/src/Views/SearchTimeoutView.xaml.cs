/*
 * Dialog shown when a search times out or a connect is refused. It turns a localized text into one
 * paragraph, and a part marked with {%u1 and %u1} becomes a link that opens the QR-code page and
 * closes the dialog. A static field keeps at most one dialog open: Open creates and shows it
 * modally, Closed clears the field, and CloseWindow closes it from any thread.
 */
using PcConnection.Common;
using PcConnection.ViewModels;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PcConnection.Views
{
    public partial class SearchTimeoutView : Window
    {        
        public SearchTimeoutView()
        {
            InitializeComponent();
            var text = MultiLanguageManage.GetString("VerifyWirelessNotifyText");
            string startkey = "{%u1";
            string endkey = "%u1}";
            // The extracted link text still includes both markers.
            var linktext = GetLinkText(text, startkey, endkey);
            try
            {
                Paragraph paragraph = new Paragraph();
                // Without both markers the whole text is shown as a single run.
                if (string.IsNullOrWhiteSpace(linktext))
                {
                    Run run = new Run() { Text = text, Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C6CFB")) };
                    paragraph.Inlines.Add(run);
                }
                else
                {
                    // The text is split around the link text, taken literally; sp[0] is the text
                    // before the link and sp[1] the text after.
                    var sp = System.Text.RegularExpressions.Regex.Split(text, System.Text.RegularExpressions.Regex.Escape(linktext));
                    if (!string.IsNullOrEmpty(sp[0]))
                    {
                        Run run = new Run() { Text = sp[0], Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A6000000")) };
                        paragraph.Inlines.Add(run);
                    }
                    var hyperlink = new Hyperlink();
                    hyperlink.TextDecorations = null;
                    // Both markers are 4 characters long, so this removes them: "{%u1Scan%u1}" has
                    // length 12, and Substring(4, 4) gives "Scan".
                    hyperlink.Inlines.Add(linktext.Substring(startkey.Length, linktext.Length - endkey.Length * 2));
                    hyperlink.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C6CFB"));
                    hyperlink.MouseLeave += Hyperlink_MouseLeave;
                    hyperlink.MouseEnter += Hyperlink_MouseEnter;
                    hyperlink.PreviewMouseLeftButtonDown += Hyperlink_MouseLeftButtonDown;
                    paragraph.Inlines.Add(hyperlink);
                    paragraph.FontFamily = new FontFamily("Roboto Medium");
                    if (!string.IsNullOrEmpty(sp[1]))
                    {
                        Run run = new Run() { Text = sp[1], Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A6000000")) };
                        paragraph.Inlines.Add(run);
                    }
                }
                flowDocument.Blocks.Add(paragraph);
            }
            catch { }
        }
        public SearchTimeoutView(int type) : this()
        {
            // Type 1 replaces the title with the connection-timeout text; other values keep the
            // default title.
            if (type == 1)
            {                
                TypeTextBlock.Text = MultiLanguageManage.GetString("ConnectionTimeoutTitleText");
            }
        }

        private void Hyperlink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the link switches the main frame to QR-code connect before closing the
            // dialog.
            DIService.GetService<INavigationFrame>().Navigation<QRCodeConnectView>();
            Close();
        }

        private void Hyperlink_MouseEnter(object sender, MouseEventArgs e)
        {
            ((Hyperlink)sender).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C6CFB"));
        }

        private void Hyperlink_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Hyperlink)sender).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C6CFB"));
        }

        private void Hyperlink_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DIService.GetService<INavigationFrame>().Navigation<QRCodeConnectView>();
            MessageBoxSingle.CloseBox();
        }
        private string GetLinkText(string text, string start, string end)
        {
            // Returns the span from the start marker through the end marker, inclusive, searching
            // for the end only after the start; "Try {%u1QR%u1} now" gives "{%u1QR%u1}". It
            // returns "" when either marker is missing.
            int startIndex = text.IndexOf(start);
            if (startIndex < 0)
            {
                return "";
            }
            int endIndex = text.IndexOf(end, startIndex);
            if (startIndex < 0 || endIndex < 0)
            {
                return "";
            }
            return text.Substring(startIndex, endIndex - startIndex + end.Length);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        static SearchTimeoutView? searchTimeoutView;
        /// <summary>
        /// A call while a dialog is already open returns at once. Otherwise ShowDialog blocks until
        /// the dialog closes, centred on the main window.
        /// </summary>
        public static void Open(int type = 0)
        {
            if (searchTimeoutView != null)
                return;
            searchTimeoutView = new SearchTimeoutView(type) { Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            searchTimeoutView.Closed += SearchTimeoutView_Closed;
            searchTimeoutView.ShowDialog();
        }
        static void SearchTimeoutView_Closed(object? sender, EventArgs e)
        {
            // Cleared on close so the next Open can create a new dialog.
            searchTimeoutView = null;
        }
        public static void CloseWindow()
        {
            if (searchTimeoutView == null)
                return;
            // Goes through the dispatcher so callers off the UI thread can close the window.
            Application.Current.Dispatcher.Invoke(searchTimeoutView.Close);
        }
    }
}
