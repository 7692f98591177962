#nullable enable
using ConnectCore;
using SharedClass;
using System.Text;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Security.Cryptography;
using Windows.Storage.Streams;

namespace PcConnectionService.GATT;

/// <summary>
/// TO PC 特征(0x0003)：手机写入连接请求(ConnectResult 的 JSON)，回应手机后在后台线程交给回调
/// (回调会一直等到用户在确认框里作出选择)
/// </summary>
public class GattToPcHandler
{
    readonly Action<string> connectingRequest;
    //长写入按偏移分几次到达，先拼起来，直到是一个完整的 JSON
    readonly List<byte> received = new();
    /// <summary>
    /// The last complete request, returned to reads; empty until one arrives.
    /// </summary>
    byte[] lastRequest = Array.Empty<byte>();

    public GattToPcHandler(Action<string> connectingRequest)
    {
        this.connectingRequest = connectingRequest;
    }

    /// <summary>
    /// 读取时返回最近收到的请求
    /// </summary>
    public async Task ReadRequested(GattReadRequestedEventArgs args)
    {
        var deferral = args.GetDeferral();
        try
        {
            var request = await args.GetRequestAsync();
            // Returns the last complete request, never a request still being assembled.
            request?.RespondWithValue(CryptographicBuffer.CreateFromByteArray(lastRequest));
        }
        finally
        {
            deferral.Complete();
        }
    }

    public async Task WriteRequested(GattWriteRequestedEventArgs args)
    {
        var deferral = args.GetDeferral();
        try
        {
            var request = await args.GetRequestAsync();
            if (request == null)
                return;
            var reader = DataReader.FromBuffer(request.Value);
            var data = new byte[reader.UnconsumedBufferLength];
            reader.ReadBytes(data);
            string? json = null;
            lock (received)
            {
                // Offset 0 starts a new request and drops anything left from an unfinished one.
                if (request.Offset == 0)
                    received.Clear();
                received.AddRange(data);
                var text = Encoding.UTF8.GetString(received.ToArray());
                // The text is parsed after each piece. Only a parse that yields an object ends the
                // request; otherwise the bytes wait for the next piece.
                var connectResult = Json.ToObject<ConnectResult>(text);
                if (connectResult != null)
                {
                    Log.Info("[GATT]connection request:" + connectResult.DeviceName);
                    json = text;
                    lastRequest = received.ToArray();
                    received.Clear();
                }
            }
            // The phone gets its write response before the callback starts. The callback waits for
            // the user, so it runs on the thread pool and is not awaited.
            if (request.Option == GattWriteOption.WriteWithResponse)
                request.Respond();
            if (json != null)
                _ = Task.Run(() => connectingRequest(json));
        }
        finally
        {
            deferral.Complete();
        }
    }

    /// <summary>
    /// After this, reads return an empty value until a new request completes.
    /// </summary>
    public void Dispose()
    {
        lock (received)
        {
            received.Clear();
            lastRequest = Array.Empty<byte>();
        }
    }
}
