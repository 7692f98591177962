/*
 * Plain property bag for one transferred file: its name, display name, size, key and position
 * index.
 */
using System;

namespace EVROLIN.Views
{
    public class FileTransferModel
    {
        public FileTransferModel()
        {
        }

        public string FileName { get; set; }
        public string DisplayName { get; set; }         //显示文件名字
        public long FileSize { get; set; }              //获取文件大小
        public String FileKey { get; set; }             //获取文件的key
        public int FileIndex { get; set; }
    }
}
