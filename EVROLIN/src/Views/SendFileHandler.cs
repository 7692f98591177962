/*
 * Adds the queued files to the progress total, sends each path through TccpProxy with a fresh GUID
 * string, then opens the send-type progress window.
 */
using EVROLIN.CppInterface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace EVROLIN.Views
{
    public class SendFileHandler : FileTransferHandler
    {
        public void FileTransferBegin(List<string> sendQueue, ushort castWindowId)
        {
            var tccpProxy = DependencyInjector.Retrieve<TccpProxy>();
            // Counting first lets progress reports for the earliest files reach the window.
            UpdateFileQueue(sendQueue.Count);
            foreach (var f in sendQueue)
            {
                tccpProxy.SendFile(f, castWindowId, 1, Guid.NewGuid().ToString());
                SharedClass.Log.Info("Send file:" + f);
            }

            // 打开窗口
            OpenWindow(1);
        }
    }
}
