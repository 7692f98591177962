/*
 * Opens a folder in Explorer with chosen files selected, using shell item ID lists (PIDLs) from
 * shell32. The List overload waits 1.5 s on a background task and keeps only the files that exist.
 * It then calls the params overload, which builds a PIDL for the folder and each file and calls
 * SHOpenFolderAndSelectItems. That overload opens the folder plainly when there is nothing to
 * select, when no file PIDL can be built, or when the call returns a failure code. Each PIDL it
 * creates is freed with ILFree, and the unmanaged pointer array with FreeCoTaskMem, in finally
 * blocks.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Diagnostics;
using EVROLIN;
using EVROLIN.Views;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace EVROLIN.Views
{
    public class FolderHelper
    {
        /// <summary>
        /// Releases a PIDL returned by ILCreateFromPathW.
        /// </summary>
        [DllImport("shell32.dll", ExactSpelling = true)]
        private static extern void ILFree(IntPtr pidlList);

        /// <summary>
        /// Unicode marshalling matches the W entry point; returns IntPtr.Zero when the path cannot
        /// be resolved.
        /// </summary>
        [DllImport("shell32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr ILCreateFromPathW(string pszPath);

        /// <summary>
        /// Takes the folder PIDL, the number of child PIDLs and a pointer to their array, and
        /// returns an HRESULT where 0 means success.
        /// </summary>
        [DllImport("shell32.dll", ExactSpelling = true)]
        private static extern int SHOpenFolderAndSelectItems(IntPtr pidlList, uint cild, IntPtr children, uint dwFlags);

        /// <summary>
        /// 打开目录，选中文件
        /// </summary>
        /// <param name="folderPath">完整的文件夹路劲</param>
        /// <param name="filesToSelect">要选中的文件们，完整路径</param>
        public static void Open(string folderPath, List<string> filesToSelect)
        {
            // 延迟1.5秒打开，避免文件还未保存完就打开
            Task.Delay(1500).ContinueWith(t =>
            {
                // Runs on a thread-pool continuation, so all exceptions are dropped here rather
                // than left on the task.
                try
                {
                    List<string> existFiles = new List<string>();
                    // A null list is treated like an empty one and opens just the folder.
                    if (filesToSelect != null)
                        foreach (var item in filesToSelect)
                        {
                            if (File.Exists(item))
                            {
                                existFiles.Add(item);
                            }
                        }
                    // Example: three files requested, none on disk, so the folder opens with
                    // nothing selected.
                    if (existFiles.Count < 1)
                    {
                        Open(folderPath);
                    }
                    else
                    {
                        // Passing an array picks the params overload below instead of recursing
                        // into this one.
                        Open(folderPath, existFiles.ToArray());
                    }
                }
                catch { }
            });
        }
        
        /// <summary>
        /// 打开目录，选中文件
        /// </summary>
        /// <param name="folderPath">完整的文件夹路劲</param>
        /// <param name="filesToSelect">要选中的文件们，完整路径</param>
        public static void Open(string folderPath, params string[] filesToSelect)
        {
            // A missing folder opens nothing at all, with no fallback.
            if (!Directory.Exists(folderPath)) return;

            if (filesToSelect.Length == 0)
            {
                OpenFolder(folderPath);
                return;
            }
            IntPtr dir = ILCreateFromPathW(folderPath);
            // If the folder PIDL cannot be built, the method returns without opening anything.
            if (dir == IntPtr.Zero) return;
            
            try
            {
                List<IntPtr> pidlFiles = new List<IntPtr>();
                foreach (var item in filesToSelect)
                {
                    var pidlfile = ILCreateFromPathW(item);
                    // Files whose PIDL cannot be built are skipped; the rest are still selected.
                    if (pidlfile != IntPtr.Zero)
                    {
                        pidlFiles.Add(pidlfile);
                    }
                }
                if (pidlFiles.Count < 1)
                {
                    // Returning here still passes through the outer finally, so the folder PIDL is
                    // freed.
                    OpenFolder(folderPath);
                    return;
                }

                var pidlArray = pidlFiles.ToArray();
                // One pointer-sized slot per file PIDL, for the array the shell call reads; for
                // example, 3 files in a 64-bit process take 24 bytes.
                var fileArray = Marshal.AllocCoTaskMem(IntPtr.Size * pidlArray.Length);
                Marshal.Copy(pidlArray, 0, fileArray, pidlArray.Length);
                // 这个操作，如果文件对于资源管理器是锁定状态的则会报错
                try
                {
                    int result = SHOpenFolderAndSelectItems(dir, (uint)pidlArray.Length, fileArray, 0);
                    // 资源管理器使用中的文件无法选中，会打开文件夹然后多出来一个"文件夹"的窗口
                    // 因此当打开文件夹和文件时，文件失败，则单独打开文件夹
                    if (result != 0)
                    {
                        // A failure code means the selection failed, so the folder alone is opened
                        // instead.
                        OpenFolder(folderPath);
                    }
                }
                finally
                {
                    Marshal.FreeCoTaskMem(fileArray);
                    foreach (var pidlfile in pidlArray)
                    {
                        if (pidlfile != IntPtr.Zero)
                        {
                            ILFree(pidlfile);
                        }
                    }
                }
            }
            finally
            {
                // The folder PIDL is freed last, on every path after it was created.
                ILFree(dir);
            }
        }

        private static void OpenFolder(string folderPath)
        {
            // UseShellExecute must be true for a folder path to open in Explorer; without shell
            // execute, starting a directory fails.
            Process.Start(new ProcessStartInfo
            {
                FileName = folderPath,
                UseShellExecute = true
            });
        }
    }
}
