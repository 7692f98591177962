#nullable enable
using PcConnectionService.P2P;
using SharedClass;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;

namespace PcConnectionService.GATT;

/// <summary>
/// TO PHONE 特征(0x0002)：PC 发起连接时，手机收到定向广播后连上来读取 Wi-Fi 直连参数，再写入它的答复
/// (0xFF 为拒绝，与 GattService 通知手机的约定相同)
/// </summary>
public class GattToPhoneHandler
{
    //PC 发起的连接在等待的答复，null 表示当前没有 PC 发起的连接
    TaskCompletionSource<bool>? connectResult;

    /// <summary>
    /// 开始等待手机的答复
    /// </summary>
    public void InitConnect()
    {
        // Each call replaces the pending answer. RunContinuationsAsynchronously keeps the GATT
        // thread that sets the result from running the waiter's continuations.
        connectResult = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    /// <summary>
    /// 等待手机的答复
    /// </summary>
    /// <param name="timeout">超时时间，单位s</param>
    /// <returns>手机同意连接则为true</returns>
    public bool GetConnectResult(int timeout)
    {
        // A local copy, because Dispose may set the field to null meanwhile.
        var wait = connectResult;
        // Without InitConnect there is nothing to wait for, and the answer is no.
        if (wait == null)
            return false;
        // Blocks the calling thread for up to timeout seconds. A later answer still completes the
        // task but is not seen by this call.
        if (!wait.Task.Wait(TimeSpan.FromSeconds(timeout)))
        {
            Log.Warning("[GATT]phone answer timeout.");
            return false;
        }
        return wait.Task.Result;
    }

    /// <summary>
    /// 有 PC 发起的连接且群组已打开时返回 Wi-Fi 直连参数(与 GATT 通知的 JSON 相同)，否则返回 0xFF
    /// </summary>
    public async Task ReadRequested(GattReadRequestedEventArgs args)
    {
        var deferral = args.GetDeferral();
        try
        {
            var request = await args.GetRequestAsync();
            if (request == null)
                return;
            var writer = new DataWriter();
            var info = WiFiDirectService.Instance.GetWiFiDirectStateInfo();
            // 0xFF goes back when no PC-initiated connection is pending or the group is closed.
            if (connectResult != null && info.WiFiDirectStateModel.IsOpened)
            {
                // Keep this in step with NfcService.UpdateData, which publishes the same object.
                var json = Json.ToJson(new
                {
                    WiFiDirectService.Instance.Ssid,
                    WiFiDirectService.Instance.Password,
                    Protocol = 0,
                    Port = 13895,
                    Chanel = info.Channel,
                    Bssid = info.WiFiDirectStateModel.Bssid.Replace("-", ":")
                });
                writer.WriteString(json);
            }
            else
            {
                writer.WriteByte(255);
            }
            request.RespondWithValue(writer.DetachBuffer());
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
            // The write is acknowledged before the answer is recorded.
            if (request.Option == GattWriteOption.WriteWithResponse)
                request.Respond();
            // An empty write or a first byte of 0xFF means refusal. Any other first byte accepts,
            // and later bytes are ignored.
            var accepted = data.Length > 0 && data[0] != 0xFF;
            Log.Info("[GATT]phone answer:" + accepted);
            // Only the first answer counts, and later writes change nothing until InitConnect.
            // With nothing pending, the answer is only logged.
            connectResult?.TrySetResult(accepted);
        }
        finally
        {
            deferral.Complete();
        }
    }

    /// <summary>
    /// 放弃正在等待的答复
    /// </summary>
    public void Dispose()
    {
        // A waiting GetConnectResult returns false at once instead of running to its timeout.
        connectResult?.TrySetResult(false);
        connectResult = null;
    }
}
