/*
 * Receives files into a save folder chosen by request type. That folder is a drop folder picked by
 * dragging, TemporaryFiles for clipboard copies, or a folder on the Desktop otherwise. For each
 * file it finds a free name by adding or raising a "(n)" suffix, and creates an empty file at that
 * path. It records the path in DownloadFileNames and asks TccpProxy to download into it, while the
 * base class shows a receive-type progress window. On finish or cancel it shows the quick-copy
 * completion window for clipboard transfers or opens the folder with the downloads selected, then
 * closes the progress window through the base class.
 */
using HwndWindowWrapper;
using EVROLIN.CppInterface;
using EVROLIN.FilesTransfer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace EVROLIN.Views
{
    public class ReceiveFileHandler : FileTransferHandler
    {
        /// <summary>
        /// Always ends with a backslash; finish and cancel act only if this folder exists.
        /// </summary>
        string fileSharinSavePath = "";
        /// <summary>
        /// Request type of the latest transfer, used at finish and cancel.
        /// </summary>
        int currentType;
        /// <summary>
        /// Full paths in request order; replaced by a new list at each FileTransferBegin and filled
        /// on the transfer task.
        /// </summary>
        public List<string> DownloadFileNames;
 
        // FileTransferBegin
        public void FileTransferBegin(FileTransferRequestInfo requestInfos, Action<int> dragComplete)
        {
            DownloadFileNames = new List<string>();
            currentType = requestInfos.type;
            if (requestInfos.type == (int)FileTransferRequestInfo.DataType.INPUT_DATA_TYPE_TRANSFER_TO_DRAG)
            {
                // Scheduled on the caller's synchronization context, so this must be called from a
                // thread that has one (the UI thread); FileTransferBegin returns before the drag
                // ends.
                Task.Factory.StartNew(() =>
                {
                    var model = DragAdorner.DoDragDrop(requestInfos.contents.Select(x =>
                    {
                        return new DragFileModel()
                        {
                            FileName = x.name,
                            Thumbnail = x.thumbnail
                        };
                    }).ToList());
                    if (!model.IsDropping)
                    {
                        // A cancelled drag starts no download and leaves the save path from the
                        // previous transfer in place.
                        dragComplete?.Invoke(2);//cancel
                    }
                    else
                    {
                        var dropFilePath = model.DropFilePath;
                        // OnTransferFinish opens the drop folder, kept like the other save folders
                        // with a closing '\'.
                        fileSharinSavePath = dropFilePath.TrimEnd('\\') + "\\";
                        dragComplete?.Invoke(1);
                        var tccpProxy = DependencyInjector.Retrieve<TccpProxy>();
                        // The download path uses forward slashes; for example, a drop on C:\Drop
                        // becomes C:/Drop/.
                        dropFilePath = dropFilePath.Replace('\\', '/');
                        // 文件夹路径转换成功后，需要在结尾处添加'/'
                        dropFilePath += "/";
                        StartFileTransfer(requestInfos, dropFilePath);
                    }
                }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
                return;
            }
            else
            {
                fileSharinSavePath = Path.Combine(Environment.CurrentDirectory, @"AppCache\");
                if (requestInfos.type == (int)FileTransferRequestInfo.DataType.INPUT_DATA_TYPE_TRANSFER_TO_COPY_TO_CLIPBOARDS)
                {
                    fileSharinSavePath = Path.Combine(Environment.CurrentDirectory, @"TemporaryFiles\");
                }
                else
                {
                    // Clipboard copies go to TemporaryFiles under the working directory; other
                    // non-drag types go to a folder on the Desktop.
                    fileSharinSavePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Velteren PC Connection\\");
                }
                // Drag targets are not created here because the user dropped onto an existing
                // folder.
                if (!Directory.Exists(fileSharinSavePath)) Directory.CreateDirectory(fileSharinSavePath);
            }
            StartFileTransfer(requestInfos, fileSharinSavePath);

        }

        void StartFileTransfer(FileTransferRequestInfo requestInfos, string savePath)
        {
            // Any completion windows still open from an earlier transfer are closed first.
            SwiftCopyCompleteWindow.CloseAll();
            
            // StartNew without a scheduler uses TaskScheduler.Current, so when called from the
            // drag task this work runs on that synchronization context too.
            Task.Factory.StartNew(() => {
                Task.Delay(80).Wait();
                var tccpProxy = DependencyInjector.Retrieve<TccpProxy>();

                // The count is added before any download starts, so progress reports for early
                // files are not dropped.
                UpdateFileQueue(requestInfos.contents.Count);
                foreach (var key in requestInfos.contents)
                {
                    // Only the file name part of the sender's name is kept.
                    string fileName = Path.GetFileName(key.name);
                    string _savePath;
                    // Example: if "a.txt" exists, RenameFile("a") gives "a(1).txt"; if that exists
                    // too, the loop continues from "a(1)" to "a(2).txt".
                    if (File.Exists(savePath + fileName))
                    {
                        var Extension = Path.GetExtension(savePath + fileName);
                        fileName = Path.GetFileNameWithoutExtension(savePath + fileName);
                        while (true)
                        {
                            var temp = RenameFile(fileName);
                            fileName = temp + Extension;
                            if (!File.Exists(savePath + fileName))
                                break;
                            // The name goes back to its form without the extension so RenameFile
                            // sees the "(n)" suffix at the end.
                            fileName = temp;
                        }
                    }
                    _savePath = savePath + fileName;
                    // 先创建文件
                    try
                    {
                        // The empty placeholder claims the name, so a duplicate name later in the
                        // same batch gets its own suffix; creation errors are ignored and the
                        // download is still requested.
                        File.Create(_savePath).Close();
                    }
                    catch { }
                    
                    // 再下载到该文件里面
                    try
                    {
                        // Recorded before the download call, so the path stays listed even if the
                        // call throws.
                        DownloadFileNames.Add(_savePath);

                        //调用下载文件
                        tccpProxy.DownloadFile(key.uri, key.name, key.format, requestInfos.type, requestInfos.packageName, _savePath, key.id);
                        
                        SharedClass.Log.Info("Call [DownloadFile] completes:" + _savePath);
                    }
                    catch (Exception ex)
                    {
                        // Only the stack trace is logged, and the loop goes on to the next file.
                        SharedClass.Log.Info("DownloadFile出错:" + ex.StackTrace);
                    }
                }

            });

            // 打开窗口
            System.Windows.Application.Current.Dispatcher.Invoke(() => {
                // Runs synchronously on the UI thread; it may run before the background loop has
                // queued any files.
                OpenWindow(2);
            });
        }

        /// <summary>
        /// Examples: "report" gives "report(1)", "report(3)" gives "report(4)", and "a(2)b" gives
        /// "a(3)b" because any text after ')' is kept.
        /// </summary>
        string RenameFile(string oldName)
        {
            var kuoFrom = oldName.LastIndexOf('(');
            if (kuoFrom < 0) return oldName + "(1)";
            var kuoTo = oldName.LastIndexOf(')');
            if (kuoTo < 0) return oldName + "(1)";
            var numstr = oldName.Substring(kuoFrom + 1, kuoTo - kuoFrom - 1);
            int num = -1;
            // Text between the brackets that is not a number of at least zero, such as "(x)" or
            // "(-1)", gets a new "(1)" appended.
            if (int.TryParse(numstr, out num) && num >= 0)
            {
                num += 1;
                return oldName.Substring(0, kuoFrom + 1) + num.ToString() + oldName.Substring(kuoTo);
            }
            return oldName + "(1)";
        }

        public override void OnTransferFinish()
        {
            // 传进来的folderPath必须是带\这样的路径才能正确
            if (Directory.Exists(fileSharinSavePath))
            {
                //骤拷贝窗口
                if (currentType == (int)FileTransferRequestInfo.DataType.INPUT_DATA_TYPE_TRANSFER_TO_COPY_TO_CLIPBOARDS)
                {
                    // Clipboard transfers get the completion window with its last argument false,
                    // while Cancel passes true.
                    SwiftCopyCompleteWindow.ShowWindow(DownloadFileNames, currentType, false);
                }
                else
                {
                    // 打开下载文件夹，选择下载的文件（收到pc和手机拖拽过来的文件才会打开该文件夹）
                    FolderHelper.Open(fileSharinSavePath, DownloadFileNames);
                }
            }
            // Closes the progress window and zeroes the total in every case.
            base.OnTransferFinish();
        }

        /// <summary>
        /// Behaviour depends on currentType; transfer types other than the two below only close the
        /// progress window.
        /// </summary>
        public override void Cancel(int _type)
        {
            if (Directory.Exists(fileSharinSavePath))
            {
                //骤拷贝窗口
                if (currentType == (int)FileTransferRequestInfo.DataType.INPUT_DATA_TYPE_TRANSFER_TO_COPY_TO_CLIPBOARDS)
                {
                    
                    SwiftCopyCompleteWindow.ShowWindow(DownloadFileNames, currentType, true);
                }
                else if (currentType == (int)FileTransferRequestInfo.DataType.INPUT_DATA_TYPE_TRANSFER_TO_PC)
                {
                    SwiftCopyCompleteWindow.ShowWindow(DownloadFileNames, currentType, true);

                    // 打开下载文件夹，选择下载的文件（收到pc和手机拖拽过来的文件才会打开该文件夹）
                    FolderHelper.Open(fileSharinSavePath, DownloadFileNames);
                }
            }
            // Cancel ends through the same base close path as a normal finish.
            base.OnTransferFinish();
        }
    }
}
