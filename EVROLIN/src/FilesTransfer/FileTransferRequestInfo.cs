using System.Collections.Generic;

namespace EVROLIN.FilesTransfer
{
    /// <summary>
    /// The phone's file-info request (OnFileInfoSyncRequest JSON): where the files go (type) and
    /// the files.
    /// </summary>
    public class FileTransferRequestInfo
    {
        public enum DataType
        {
            INPUT_DATA_TYPE_TRANSFER_TO_DRAG = 1,
            INPUT_DATA_TYPE_TRANSFER_TO_COPY_TO_CLIPBOARDS = 2,
            INPUT_DATA_TYPE_TRANSFER_TO_PC = 3,
        }

        public int type;
        public string packageName;
        public List<FileContent> contents = new List<FileContent>();

        public class FileContent
        {
            public string name;
            public string thumbnail;
            public string uri;
            public string format;
            public string id;
        }
    }
}
