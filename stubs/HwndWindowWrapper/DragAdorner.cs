// Stands in for the third-party drag helper HwndWindowWrapper (DragAdorner, DragFileModel), which is
// not on NuGet: a small working replacement on WPF drag and drop. It drags a placeholder file; the
// shell copies it into the folder it is dropped on, where a file watcher finds it; the copy is removed
// and that folder is the result. No drag image is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace HwndWindowWrapper
{
    public class DragFileModel
    {
        public string FileName { get; set; }
        public string Thumbnail { get; set; }
    }

    public class DragDropResult
    {
        public bool IsDropping { get; set; }
        public string DropFilePath { get; set; }
    }

    public static class DragAdorner
    {
        /// <summary>
        /// Runs on the UI thread while the mouse button is held; returns when the drag ends.
        /// </summary>
        public static DragDropResult DoDragDrop(List<DragFileModel> files)
        {
            var name = "SL-drag-" + Guid.NewGuid().ToString("N") + ".tmp";
            var placeholder = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(placeholder, Array.Empty<byte>());
            string dropped = null;
            var watchers = DriveInfo.GetDrives().Where(d => d.IsReady && d.DriveType == DriveType.Fixed).Select(d =>
            {
                var watcher = new FileSystemWatcher(d.RootDirectory.FullName, name) { IncludeSubdirectories = true };
                watcher.Created += (s, e) => Interlocked.CompareExchange(ref dropped, e.FullPath, null);
                watcher.EnableRaisingEvents = true;
                return watcher;
            }).ToList();
            try
            {
                var effect = DragDrop.DoDragDrop(Application.Current.MainWindow, new DataObject(DataFormats.FileDrop, new[] { placeholder }),
                    DragDropEffects.Copy);
                // The shell may finish its copy just after the drop.
                for (int i = 0; i < 20 && effect != DragDropEffects.None && dropped == null; i++)
                {
                    Thread.Sleep(100);
                }
            }
            finally
            {
                watchers.ForEach(w => w.Dispose());
                File.Delete(placeholder);
            }
            if (dropped == null)
            {
                return new DragDropResult();
            }
            File.Delete(dropped);
            return new DragDropResult { IsDropping = true, DropFilePath = Path.GetDirectoryName(dropped) };
        }
    }
}
