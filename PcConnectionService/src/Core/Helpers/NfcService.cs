/*
 * Watches for an NFC device coming near, then starts the client and notifies it over RPC. It also
 * publishes the Wi-Fi Direct group's connection data as an NDEF message that a tapping phone can
 * read. UpdateData is called with each group state: it replaces the previous publication and
 * returns the P2P channel even when there is no proximity device or publishing fails.
 */
using NetworkStatusManager;
using PcConnectionService.P2P;
using SharedClass;
using SharedClass.RPC;
using System.Text;
using Windows.Networking.Proximity;
using Windows.Security.Cryptography;

namespace PcConnectionService.Core.Helpers;

/// <summary>
/// NFC 碰一碰：手机靠近时通知客户端，并把当前 Wi-Fi Direct 群组的连接参数作为 NDEF 消息发布给手机
/// </summary>
public class NfcService
{
    private readonly ProximityDevice proximityDevice;
    private long publishedMessageId = -1;

    public NfcService()
    {
        try
        {
            // GetDefault can throw; the failure is logged and the service runs without NFC.
            proximityDevice = ProximityDevice.GetDefault();
        }
        catch (Exception ex)
        {
            Log.Error("[NFC]" + ex.Message);
        }
        if (proximityDevice == null)
        {
            Log.Info("[NFC]no proximity device.");
            // Without a device, no handler is attached and UpdateData only returns the channel.
            return;
        }
        proximityDevice.DeviceArrived += ProximityDevice_DeviceArrived;
    }

    private void ProximityDevice_DeviceArrived(ProximityDevice sender)
    {
        Log.Info("[NFC]device arrived.");
        // The client start and the RPC call run on the thread pool, off the proximity event's
        // thread.
        Task.Run(() =>
        {
            Utils.OpenClient("3");
            RpcService.Instance.GetRpcService<IAppRpc>().NfcProximity();
        });
    }

    /// <summary>
    /// 群组状态变化后更新 NFC 发布的连接参数
    /// </summary>
    /// <returns>GO 的信道</returns>
    public int UpdateData(WiFiDirectStateModel state)
    {
        var channel = Utils.GetP2PChannel();
        if (proximityDevice == null)
            return channel;
        try
        {
            // The old publication is withdrawn first, so at most one message is published and a
            // closed group leaves none.
            if (publishedMessageId != -1)
            {
                proximityDevice.StopPublishingMessage(publishedMessageId);
                publishedMessageId = -1;
            }
            if (state.IsOpened)
            {
                //与 GATT 通知给手机的 Wi-Fi 直连参数相同
                var json = Json.ToJson(new
                {
                    WiFiDirectService.Instance.Ssid,
                    WiFiDirectService.Instance.Password,
                    Protocol = 0,
                    Port = 13895,
                    Chanel = channel,
                    Bssid = state.Bssid.Replace("-", ":")
                });
                // The id is kept so the next call can withdraw this publication.
                publishedMessageId = proximityDevice.PublishBinaryMessage("NDEF", CryptographicBuffer.CreateFromByteArray(GetNdefMessage(json)));
                Log.Info("[NFC]publish:" + channel);
            }
        }
        catch (Exception ex)
        {
            //发布失败不影响返回信道
            Log.Error("[NFC]publish:" + ex.Message);
        }
        return channel;
    }

    /// <summary>
    /// 单条 MIME 记录(application/json)的 NDEF 消息，长记录格式
    /// </summary>
    private static byte[] GetNdefMessage(string json)
    {
        var type = Encoding.ASCII.GetBytes("application/json");
        var payload = Encoding.UTF8.GetBytes(json);
        // No ID field follows, since the IL bit of 0xC2 is clear, and the cleared SR bit calls for
        // a four-byte length. For example, a 300-byte payload gives 00 00 01 2C, and with the
        // 16-byte type the message is 322 bytes.
        var message = new List<byte>
        {
            0xC2, (byte)type.Length,//MB|ME, TNF=2(MIME)
            (byte)(payload.Length >> 24), (byte)(payload.Length >> 16), (byte)(payload.Length >> 8), (byte)payload.Length//负载长度，大端
        };
        message.AddRange(type);
        message.AddRange(payload);
        return message.ToArray();
    }
}
