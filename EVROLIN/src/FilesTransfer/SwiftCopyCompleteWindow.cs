using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EVROLIN.FilesTransfer
{
    /// <summary>
    /// Tells that files from the phone were copied to the clipboard (or that the copy was
    /// cancelled) and puts the received files on the clipboard.
    /// </summary>
    public class SwiftCopyCompleteWindow : Window
    {
        /// <summary>
        /// The open windows, so CloseAll can reach them. Each window removes itself when closed.
        /// The list is only touched inside Dispatcher.Invoke.
        /// </summary>
        private static readonly List<SwiftCopyCompleteWindow> windows = new List<SwiftCopyCompleteWindow>();

        private SwiftCopyCompleteWindow(string text)
        {
            Width = 320;
            SizeToContent = SizeToContent.Height;
            Topmost = true;
            ShowInTaskbar = false;
            // Bottom-right corner of the work area: 20 in from the right edge, with the top 140
            // above the bottom.
            Left = SystemParameters.WorkArea.Right - Width - 20;
            Top = SystemParameters.WorkArea.Bottom - 140;
            Content = new TextBlock { Text = text, Margin = new Thickness(16), TextWrapping = TextWrapping.Wrap };
            Closed += (s, e) => windows.Remove(this);
        }

        public static void CloseAll()
        {
            // Invoke blocks the caller until the windows are closed, so this can be called from
            // any thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Iterate over a copy. Each Close raises Closed, which removes the window from the
                // list, and changing the list inside the foreach would throw.
                foreach (var window in windows.ToList())
                {
                    window.Close();
                }
            });
        }

        public static void ShowWindow(List<string> files, int type, bool isCancel)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Files that no longer exist are left out of both the clipboard and the text. If
                // none exist, the clipboard is not touched and the window shows only the heading.
                var copied = files.Where(File.Exists).ToList();
                // SetFileDropList throws on an empty collection, hence the Count check.
                if (!isCancel && copied.Count > 0)
                {
                    var dropList = new StringCollection();
                    dropList.AddRange(copied.ToArray());
                    // A clipboard failure is swallowed, so the window is still shown.
                    try
                    {
                        Clipboard.SetFileDropList(dropList);
                    }
                    catch
                    {
                        // ignore
                    }
                }
                var text = CastLanguage.GetValue(isCancel ? "SwiftCopyCancelText" : "SwiftCopyCompleteText")
                    + "\n" + string.Join("\n", copied.Select(Path.GetFileName));
                var window = new SwiftCopyCompleteWindow(text);
                windows.Add(window);
                window.Show();
            });
        }
    }
}
