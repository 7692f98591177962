// Stands in for the native session manager ITccpManager of the cast SDK (the cast transport to
// the phone). It keeps what it is given and tries a TCP connection to the given ip and port: its
// listener hears OnTccpConnectSuccess when they accept it and OnTccpConnectFail when they don't.
// Nothing is sent over the connection and nothing is decoded; it stays open until DisConnect,
// TearDown or the manager's destruction.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

internal unsafe struct ITccpManager
{
    private IntPtr session;

    private sealed class Session
    {
        public IntPtr Listener;
        public string LogPath, AndroidSerial, Ip, ClipboardContent;
        public int NetworkType, ShortcutType;
        public uint ShortcutVideoId;
        public ushort Port;
        public int Attempt;
        public TcpClient Client;
        public readonly List<string> Transfers = new List<string>();

        /// <summary>
        /// Reports the outcome only while this is still the latest attempt and the listener lives.
        /// </summary>
        public void Connect(string ip, ushort port, int attempt)
        {
            var client = new TcpClient();
            bool connected = true;
            try
            {
                client.Connect(ip, port);
            }
            catch (Exception)
            {
                connected = false;
                client.Dispose();
            }
            lock (this)
            {
                if (attempt != Attempt || Listener == IntPtr.Zero)
                {
                    client.Dispose();
                    return;
                }
                var listener = (TccpListener*)Listener;
                if (connected)
                {
                    Client = client;
                    listener->OnTccpConnectSuccess();
                }
                else
                {
                    listener->OnTccpConnectFail();
                }
            }
        }

        public void Close()
        {
            lock (this)
            {
                Attempt++;
                Client?.Dispose();
                Client = null;
            }
        }
    }

    private Session State => (Session)GCHandle.FromIntPtr(session).Target;

    public static ITccpManager* New(TccpListener* listener)
    {
        var manager = (ITccpManager*)NativeMemory.AllocZeroed((nuint)sizeof(ITccpManager));
        manager->session = GCHandle.ToIntPtr(GCHandle.Alloc(new Session { Listener = (IntPtr)listener }));
        return manager;
    }

    public static void Delete(ITccpManager* manager)
    {
        GCHandle handle = GCHandle.FromIntPtr(manager->session);
        var state = (Session)handle.Target;
        lock (state)
        {
            state.Listener = IntPtr.Zero;
        }
        state.Close();
        handle.Free();
        NativeMemory.Free(manager);
    }

    public void SetLogPath(char* path)
    {
        State.LogPath = new string(path);
    }

    public void SetNetworkType(int networkType)
    {
        State.NetworkType = networkType;
    }

    public void SetAndroidSerial(char* serial)
    {
        State.AndroidSerial = new string(serial);
    }

    public void Connect(char* ip, ushort port)
    {
        Session state = State;
        string address = new string(ip);
        int attempt;
        lock (state)
        {
            state.Attempt++;
            attempt = state.Attempt;
            state.Client?.Dispose();
            state.Client = null;
            state.Ip = address;
            state.Port = port;
        }
        Task.Run(() => state.Connect(address, port, attempt));
    }

    public void DisConnect()
    {
        State.Close();
    }

    public void TearDown()
    {
        State.Close();
    }

    public void RequestStorageSize()
    {
        // No phone storage to measure: no OnGetStorageSize follows.
    }

    public void SetClipboardContent(char* content)
    {
        State.ClipboardContent = new string(content);
    }

    public void SendFile(char* path, ushort castWindowId, int type, char* fileId)
    {
        Session state = State;
        lock (state.Transfers)
        {
            state.Transfers.Add(new string(path));
        }
    }

    public void DownloadFile(char* uri, char* name, char* format, int type, char* packageName, char* savePath, char* fileId)
    {
        Session state = State;
        lock (state.Transfers)
        {
            state.Transfers.Add(new string(savePath));
        }
    }

    public void CancelFileTransfer()
    {
        Session state = State;
        lock (state.Transfers)
        {
            state.Transfers.Clear();
        }
    }

    public void SendShortcutType(int shortcutType, uint videoId)
    {
        State.ShortcutType = shortcutType;
        State.ShortcutVideoId = videoId;
    }
}
