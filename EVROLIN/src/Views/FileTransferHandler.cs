/*
 * Drives one transfer progress window from progress reports. Callers add to the expected file
 * count through UpdateFileQueue. OnProgress then opens the window if needed, counts a file as done
 * each time a report reaches 100, and pushes "index/total" text to the window. Finishing asks the
 * window to close itself and zeroes the total. The window's Closed handler resets the index, total
 * and window reference, so the next OpenWindow builds a fresh window.
 */
using EVROLIN.Views;
using System;
using System.Windows;
using System.Windows.Controls;

namespace EVROLIN.Views
{
    public class FileTransferHandler
    {
        /// <summary>
        /// One-based number of the file now in transfer; reset to 1 on every open and close.
        /// </summary>
        private int currentFileIndex = 1;
        private FileTransferProgressWindow progressWindow;
        /// <summary>
        /// Sum of all counts given to UpdateFileQueue; zero means no transfer is expected.
        /// </summary>
        private int TotalFileCount;

        internal void OpenWindow(int type)
        {
            // Only one window exists at a time, so the type passed by the first caller picks the
            // title.
            if (progressWindow != null) return;

            //显示传输窗口
            progressWindow = new FileTransferProgressWindow(type);
            // Subscribed before Show, so closing by any route (finish, cancel button) clears this
            // handler's state.
            progressWindow.Closed += (s, e) =>
            {
                TotalFileCount = 0;
                currentFileIndex = 1;
                progressWindow = null;
                SharedClass.Log.Info("文件传输进度窗口关闭!");
            };
            currentFileIndex = 1;
            progressWindow.Show();
            SharedClass.Log.Info("文件传输进度窗口打开, (1=发送 2=接收)type=" + type.ToString());
        }
        
        //文件传输完成
        public virtual void OnTransferFinish()
        {
            CloseTransferProgressWindow();
        }

        //关闭文件传送进度窗口
        public void CloseTransferProgressWindow()
        {
            progressWindow?.FileTransferCompleted();
            // With the total back at zero, later OnProgress calls are ignored until
            // UpdateFileQueue adds files again.
            TotalFileCount = 0;
        }
        
        //文件传输进度
        public void OnProgress(string fileId, int progress, int type, String fileSavePath)
        {
            // Reports that arrive before any file is queued, or after a finish, are dropped
            // without opening a window.
            if (TotalFileCount < 1) return;
            
            OpenWindow(type);

            // Example with 3 files: the first file reaching 100 moves the index to 2 and shows
            // "2/3"; the last one moves it to 4, which is clamped to "3/3".
            if (progress == 100)
            {
                currentFileIndex++;
            }


            int index = currentFileIndex;
            if (index > TotalFileCount) index = TotalFileCount;
            string _progress = string.Format("{0}/{1}", index, TotalFileCount);
            progressWindow.UpdateProgress(fileId, _progress, progress, fileSavePath);
        }

        internal void UpdateFileQueue(int fileCount)
        {
            TotalFileCount += fileCount;
        }

        //取消文件传输的进度
        public virtual void Cancel(int _type)
        {
        }
    }
}
