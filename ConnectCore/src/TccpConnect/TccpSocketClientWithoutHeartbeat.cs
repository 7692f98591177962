/*
 * Runs this side of a TCCP handshake with a remote device over an already connected TcpClient.
 * Each JSON message is framed with a header, a big-endian length and timestamp, and a trailing
 * CRC8 byte. ConnectionRequest and ConnectionResponse drive the same sequence: AbilityExchange,
 * then DeviceInfoExchange, then the connection request and reply, then DisconnectAgreement when it
 * applies. Every step reads and writes the one NetworkStream through ReadData and WriteData, so
 * the calls must follow the order in which the peer sends its frames. ConnectionResponse disposes
 * the instance before returning, so the instance cannot be used again after it.
 */
using SharedClass;
using ConnectCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Windows.Devices.Bluetooth;

namespace ConnectCore.TccpConnect
{
    /// <summary>
    /// 与安卓端通信的连接端核心类
    /// </summary>
    public class TccpSocketClientWithoutHeartbeat : IDisposable
    {
        /// <summary>
        /// TCP客户端连接对象
        /// </summary>
        private TcpClient tcpClient = null;
        /// <summary>
        /// 网络流
        /// </summary>
        private NetworkStream networkStream = null;
        /// <summary>
        /// 通讯开始时间戳
        /// </summary>
        private long startTimestamp;
        /// <summary>
        /// 客户端IP
        /// </summary>
        private string ip;

        /// <summary>
        /// Process-wide cache of the adapter MAC, shared by every instance; it stays empty until a
        /// lookup succeeds.
        /// </summary>
        private static string bleMacStr = "";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_tcpClient"></param>
        /// <param name="_ip"></param>
        public TccpSocketClientWithoutHeartbeat(TcpClient _tcpClient, string _ip)
        {
            tcpClient = _tcpClient;
            networkStream = tcpClient.GetStream();
            // Both directions time out after 10 seconds until a handshake step raises the limits;
            // DisconnectAgreement restores these same values.
            networkStream.ReadTimeout = 10000;
            networkStream.WriteTimeout = 10000;
            //连接开始时间点
            startTimestamp = DateTime.Now.Ticks;
            ip = _ip;
        }

        /// <summary>
        /// Returns the default Bluetooth adapter's address as colon-separated hex. It blocks on the
        /// async call and caches the first successful result.
        /// </summary>
        private static string GetBluetoothMacFromBluetoothAdapter()
        {
            if (bleMacStr != "")
            {
                return bleMacStr;
            }
            // Any failure leaves the cache empty and returns the empty string, so the lookup is
            // tried again on the next call.
            try
            {
                // 获取默认的蓝牙适配器
                var bluetoothAdapter = BluetoothAdapter.GetDefaultAsync().GetAwaiter().GetResult();
                var macBytes = BitConverter.GetBytes(bluetoothAdapter.BluetoothAddress);
                // On a little-endian host BitConverter yields the low byte first, so the six low
                // bytes are taken in reverse to put the most significant byte first; for example,
                // 0x112233445566 becomes 11:22:33:44:55:66.
                byte[] macBytesReverse = new byte[6] { macBytes[5], macBytes[4], macBytes[3], macBytes[2], macBytes[1], macBytes[0] };
                var mac = BitConverter.ToString(macBytesReverse).Replace("-", ":");
                //Mac需要反转

                bleMacStr = mac;

            }
            catch (Exception ex)
            {
            }
            return bleMacStr;
        }

        /// <summary>
        /// 连接请求报文
        /// </summary>
        /// <param name="connectionComplete">响应报文读取完成回调，此方法在读取后并未断开连接，建议调用方读取完后就断开（如切换到下个页面)】</param>
        /// <returns></returns>
        public ConnectResult ConnectionRequest(Action connectionComplete,ConnectTypes connectType)
        {
            // Ip is set before the try so that even a Failed result reports which peer it came
            // from.
            ConnectResult connectResult = new ConnectResult();
            connectResult.Ip = this.ip;
            try
            {                
                // isFirst holds whether the peer listed the heartbeat service; at the end it
                // decides whether this side sends the disconnect request.
                bool isFirst = AbilityExchange();
                DeviceInfoExchange(connectResult);
                // Operation 09-05 marks this side's own connection request, which carries the host
                // name and the Bluetooth MAC.
                var data = new TccpMessageData();
                data.Operation = new byte[] { 0x09, 0x05 };
                data.JsonData = SharedClass.Json.ToJson(new { deviceName = "Velteren", deviceId = System.Net.Dns.GetHostName(), bluetoothAddress = GetBluetoothMacFromBluetoothAdapter(),isEncrypt = false });
                WriteData(data, TccpMessageType.Request);
                //执行回调，以便呈现扫码session的页面
                connectionComplete?.Invoke();
                //因为Android端需要检查IP合法性，最大超时时间为30s+，故PC端需要在WriteData和ReadData之前，暂时将超时时间调大
                networkStream.ReadTimeout = 40000;
                networkStream.WriteTimeout = 40000;
                // This read uses the raised 40-second timeouts, which stay raised unless
                // DisconnectAgreement runs below.
                data = ReadData(TccpMessageType.Response);

                // Only a connectCheck equal to 1 counts as acceptance; any other value gives
                // Reject.
                var validate = (SharedClass.Json.ToObject<dynamic>(data.JsonData)?.connectCheck == 1) ? true : false;
                connectResult.ConnectStatus = validate ? ConnectResultStatus.Succeed : ConnectResultStatus.Reject;

                // When the peer did not list the heartbeat service, this side starts the
                // disconnect exchange; its errors are swallowed and do not change the status.
                if(!isFirst)
                {
                    DisconnectAgreement(true);
                }
                return connectResult;
            }
            catch(Exception ex)
            {
                // Any exception in the handshake, such as a read timeout or a malformed frame,
                // becomes Failed; unlike ConnectionResponse, this method does not dispose the
                // connection.
                connectResult.ConnectStatus = ConnectResultStatus.Failed;
            }
           
            return connectResult;
        }

        /// <summary>
        /// 连接响应报文
        /// </summary>
        /// <param name="connectionComplete">响应报文读取完成回调，此方法在回调用读取后并未断开连接，建议调用方读取完后就断开（如切换到下个页面)】</param>
        /// <returns></returns>
        public ConnectResult ConnectionResponse(Func<ConnectResult,bool> connectionComplete)
        {
            // Answers the handshake instead of starting it: the peer's connection request is read
            // rather than sent, and the caller's callback decides acceptance.
            ConnectResult connectResult = new ConnectResult();
            connectResult.Ip = this.ip;
            try
            {               
                AbilityExchange();
                DeviceInfoExchange(connectResult);
                var readData = ReadData(TccpMessageType.Request);
                var connectData = SharedClass.Json.ToObject<dynamic>(readData.JsonData);
                // Succeed is provisional so the callback sees a populated result; it is
                // overwritten once the callback returns.
                connectResult.ConnectStatus = ConnectResultStatus.Succeed;
                connectResult.DeviceName = connectData.deviceName;
                connectResult.BrandName = connectData.brandName;
                connectResult.Mac = connectData.mac;
                connectResult.IsReset = connectData.isReset;
                //以便调用方读取连接设备信息，并弹出要求用户确认的对话框
                var isValidate = false;
                // Without a callback, every request is accepted.
                if (connectionComplete == null)
                {
                    isValidate = true;
                }
                else
                {
                    isValidate = connectionComplete(connectResult);
                }
                // The reply reuses the request frame, so WriteData echoes the request's operation
                // code in the response.
                readData.JsonData = SharedClass.Json.ToJson(new { connectCheck = isValidate?1:0, deviceName = "Velteren", deviceId = System.Net.Dns.GetHostName(), bluetoothAddress = GetBluetoothMacFromBluetoothAdapter(), isEncrypt = false });

                WriteData(readData, TccpMessageType.Response);
                // Unlike ConnectionRequest, this side always waits for the peer's disconnect
                // request, whatever the heartbeat check found.
                DisconnectAgreement(false);
                connectResult.ConnectStatus = isValidate?ConnectResultStatus.Succeed:ConnectResultStatus.Reject;
                return connectResult;
            }
            catch(Exception ex)
            {
                connectResult.ConnectStatus = ConnectResultStatus.Failed;
            }
            finally
            {
                // Runs on success and on failure alike, so the stream is closed before the result
                // reaches the caller.
                this.Dispose();
            }
            return connectResult;
        }
       
        private void GetAbilityList()
        {
            
        }
       
        /// <summary>
        /// 服务能力交换(协议：09-01..)
        /// </summary>
        /// <returns></returns>
        public bool AbilityExchange()
        { 
            // Waits for the peer's ability request first; this side only answers it.
            var readData = ReadData(TccpMessageType.Request);
            // Eleven fixed services, each at version 0, are advertised whatever the peer sent.
            List<object> contents = new List<object>() { 
                                    new { servicename = "com.meldaria.video", version = 0 },
                                    new { servicename = "com.meldaria.audio", version = 0 },
                                    new { servicename = "com.meldaria.input", version = 0 },
                                    new { servicename = "com.meldaria.file", version = 0 },
                                    new { servicename = "com.meldaria.hotspot", version = 0 },
                                    new { servicename = "com.meldaria.copy_pictures_taking_photos", version = 0 },
                                    new { servicename = "com.meldaria.copy_pictures_with_screenshot", version = 0 },
                                    new { servicename = "com.meldaria.copy_files_with_gesture", version = 0 },
                                    new { servicename = "com.meldaria.copy_text_with_gesture", version = 0 },
                                    new { servicename = "com.meldaria.transfer_files_with_gesture", version = 0 },
                                    new { servicename = "com.meldaria.heartbeat", version = 0 }
                                };
             // This must run before JsonData is overwritten below, because it inspects the peer's
             // list.
             bool result = CheckHeartbeatAbilities(readData.JsonData);
            readData.JsonData = SharedClass.Json.ToJson(new { time = 1, contents = contents });
            // The reply keeps the request's operation code, which WriteData places in the response
            // header.
            WriteData(readData, TccpMessageType.Response);
            return result;
        }

        /// <summary>
        /// 检查服务能力是否包含心跳服务的能力
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private bool CheckHeartbeatAbilities(string json)
        {
            // A missing or empty contents list counts as no heartbeat; otherwise the match on
            // servicename is exact and case-sensitive.
            AbilitiesMessageModel abilitiesMessage = SharedClass.Json.ToObject<AbilitiesMessageModel>(json);

            if (abilitiesMessage == null || abilitiesMessage.contents == null || abilitiesMessage.contents.Count < 1)
            {
                return false;
            }

            return abilitiesMessage.contents.Exists(x => x.servicename == "com.meldaria.heartbeat");
        }
       
        /// <summary>
        /// 设备交换信息(协议：09-11..)
        /// </summary>
        public void DeviceInfoExchange(ConnectResult connectResult)
        {
            // Every frame with operation 09-11 is read and dropped without a reply; the first
            // frame with any other operation ends the loop and is the one answered.
            TccpMessageData readData = null;
            do
            {
                readData = ReadData(TccpMessageType.Request);
                Console.WriteLine(readData.JsonData);
            } while (readData.Operation[0] == 0x09 && readData.Operation[1] == 0x11); //协议是09-11..  第一个包不是Request链接请求包，这里获取不到链接所需要的IP，端口号;需要继续读取直到获取到链接请求的响应
           
            // Port, deviceName and brandName come from that first frame whose operation is not
            // 09-11.
            var connectData = SharedClass.Json.ToObject<dynamic>(readData.JsonData);

            connectResult.Port = connectData.port;
            connectResult.DeviceName = connectData.deviceName;
            connectResult.BrandName = connectData.brandName;

            // With an empty JSON body, the response's length field is 19: the 18 fixed bytes plus
            // 1 check byte.
            readData.JsonData = "";
            WriteData(readData, TccpMessageType.Response);
        }
        /// <summary>
        /// 断开请求连接协议
        /// </summary>
        private void DisconnectAgreement(bool isSend)
        {
            // Restores the 10-second timeouts that ConnectionRequest raised, so the disconnect
            // exchange cannot wait 40 seconds.
            networkStream.ReadTimeout = 10000;
            networkStream.WriteTimeout = 10000;
            // Every failure inside is swallowed, so callers never see disconnect errors.
            try
            {
                // isSend chooses the role: true sends a 09-08 request and reads the peer's
                // response, false reads the peer's request and answers it.
                if (isSend)
                {
                    var data = new TccpMessageData();
                    data.Operation = new byte[] { 0x09, 0x08 };
                    data.JsonData = SharedClass.Json.ToJson(new { isEncrypt = true });
                    WriteData(data, TccpMessageType.Request);
                    // The response is read only to consume it; its content is not checked.
                    data = ReadData(TccpMessageType.Response);
                }
                else
                {
                    var data = ReadData(TccpMessageType.Request);
                    data.JsonData = SharedClass.Json.ToJson(new { isEncrypt = true });
                    WriteData(data, TccpMessageType.Response);
                    try
                    {
                        // Blocks until the peer sends a byte, closes the connection or the
                        // 10-second timeout expires; any of these ends the call quietly.
                        networkStream.ReadByte();
                    }
                    catch
                    {
                    }
                }
            }
            catch(Exception)
            {
            }
        }

        #region 数据包处理

        /// <summary>
        /// 从socket中读取TCCP数据 
        /// 此方法默认网络字节序为大端（第一次请求包）
        /// 如果byte[0]发生错误，则后续的数据不再采用高位在前的方式
        /// </summary>
        /// <param name="readType"></param>
        /// <returns></returns>
        private TccpMessageData ReadData(TccpMessageType readType)
        {
            //报文头长度  TCCP + ch(1) + length(int 4 byte)
            int length = ReadMessageHeader(networkStream);
            // The header's length counts everything after the 9-byte header: 14 fixed bytes for a
            // request or 18 for a response, then the JSON, then one check byte.
            if (length < 1)
            {
                throw new Exception("读取消息长度出错:" + length);
            }

            TccpMessageData tccpData = new TccpMessageData();
            tccpData.Operation = new byte[2];
            // The fixed header fields are read whole, however the bytes arrive; the payload is read
            // through ReadPayload.
            networkStream.ReadExactly(tccpData.Operation, 0, 2);

            #region  包头

            //和请求包区分开 %%%%
            byte[] prefix1 = new byte[4];
            // For a request these four bytes are the field between the operation code and the
            // timestamp; they are discarded.
            networkStream.ReadExactly(prefix1, 0, prefix1.Length);

            // A response's fixed part is four bytes longer, so four more are skipped; the two
            // bytes already stored in Operation are then the start of the response code area, not
            // the echoed operation code.
            if (readType == TccpMessageType.Response)
            {
                prefix1 = new byte[4];
                networkStream.ReadExactly(prefix1, 0, prefix1.Length);
            }

            byte[] timeStamp = new byte[8];
            networkStream.ReadExactly(timeStamp, 0, timeStamp.Length);
            #endregion

            // Example: a request with a 10-byte JSON body has length 25, giving 25 - 14 - 1 = 10;
            // a response with the same body has length 29, giving 29 - 15 - 4 = 10.
            int dataLen = length - 14 - 1;
            if (readType == TccpMessageType.Response)
            {
                dataLen -= 4;
            }
            // A negative value means the length field is smaller than the fixed part, so the frame
            // is rejected before the payload is read.
            if (dataLen < 0)
            {
                throw new Exception("读取消息长度出错:" + length);
            }
            byte[] bytes = ReadPayload(networkStream, dataLen);
            tccpData.JsonData = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            //加和校验
            networkStream.ReadByte();

            // The check byte read above is discarded, not compared with CRC8, but consuming it
            // keeps the next read aligned on a frame header.
            return tccpData;
        }

        /// <summary>
        /// 按实际到达的数据分块读取指定长度的报文内容
        /// </summary>
        private static byte[] ReadPayload(NetworkStream stream, int count)
        {
            // Reads in pieces of at most 8192 bytes until count bytes arrive, so 20000 bytes take
            // at least three reads (8192, 8192, 3616); a count of 0 returns an empty array without
            // reading.
            using (var buffer = new System.IO.MemoryStream())
            {
                byte[] chunk = new byte[8192];
                while (buffer.Length < count)
                {
                    int read = stream.Read(chunk, 0, (int)Math.Min(chunk.Length, count - buffer.Length));
                    // A read of zero means the peer closed the stream before the payload was
                    // complete.
                    if (read <= 0)
                    {
                        throw new Exception("读取消息内容出错:" + count);
                    }
                    buffer.Write(chunk, 0, read);
                }
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// 向socket中写入数据
        /// </summary>
        /// <param name="tccpData"></param>
        /// <param name="writeType"></param>
        private void WriteData(TccpMessageData tccpData, TccpMessageType writeType)
        {
            byte[] jsonbyte = Encoding.UTF8.GetBytes(tccpData.JsonData);
            // preLength is the fixed body size after the 9-byte header: for a request, the
            // operation code, a four-byte field and the timestamp; for a response, the response
            // code, two zero bytes, the operation code, two marker bytes and the timestamp.
            int preLength = (writeType == TccpMessageType.Request ? 14 : 18);
            byte[] headerBytes = new byte[9];
            //前缀
            if (writeType == TccpMessageType.Request)
            {
                // Requests and responses are told apart by these first four bytes: a fixed prefix
                // for requests, four bytes of 37 for responses.
                headerBytes[0] = 84;
                headerBytes[1] = 67;
                headerBytes[2] = 67;
                headerBytes[3] = 80;
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    headerBytes[i] = 37;
                }
            }
            headerBytes[4] = 0x01;

            // The length counts the body and the check byte but not this 9-byte header; a request
            // with 10 bytes of JSON gives 14 + 10 + 1 = 25.
            byte[] lengthbyte = BitConverter.GetBytes(preLength + jsonbyte.Length + 1); //1byte crc
            //反转小端模式转大端
            if (!IsNetworkOrder.GetValueOrDefault())
            {
                // IsNetworkOrder is null unless set, so on a little-endian host this reversal
                // sends the length most significant byte first.
                Array.Reverse(lengthbyte);
            }
            Buffer.BlockCopy(lengthbyte, 0, headerBytes, 5, lengthbyte.Length);
            networkStream.Write(headerBytes, 0, headerBytes.Length);

            // The second write holds the body without the check byte, so CRC8 later covers exactly
            // these bytes and not the 9-byte header.
            headerBytes = new byte[preLength + jsonbyte.Length];
            //操作码
            if (writeType == TccpMessageType.Request)
            {
                headerBytes[0] = tccpData.Operation[0];
                headerBytes[1] = tccpData.Operation[1];
            }
            else
            {
                // The response code 200 is written into the first four bytes, in the same byte
                // order as the length and timestamp, so on the wire it reads as the 32-bit value 200.
                if (!IsNetworkOrder.GetValueOrDefault())
                {
                    headerBytes[3] = 200;
                }
                else
                {
                    headerBytes[0] = 200;
                }
            }

            // In a response the echoed operation code sits at indices 6 and 7, after the response
            // code and two zero bytes.
            if (writeType == TccpMessageType.Response)
            {
                //ABCD包，这里传响应码
                headerBytes[6] = tccpData.Operation[0];
                headerBytes[7] = tccpData.Operation[1];
                //描述符
                headerBytes[8] = 37;
                headerBytes[9] = 37;
            }

            //时间戳

            int timestampStartIndex = (writeType == TccpMessageType.Request) ? 6 : 10;
            // The timestamp is the time elapsed since construction, in 100-nanosecond ticks, and
            // is reversed like the length on little-endian hosts.
            var timespan = DateTime.Now.Ticks - startTimestamp;
            byte[] tsByte = BitConverter.GetBytes(timespan);

            //与demo保持一致，电脑端网络字节序为小端
            if (!IsNetworkOrder.GetValueOrDefault())
            {
                Array.Reverse(tsByte);
            }
            Buffer.BlockCopy(tsByte, 0, headerBytes, timestampStartIndex, 8);
            //TccpOperation共用长度
            if (jsonbyte.Length != 0)
            {
                // The JSON directly follows the timestamp, at index 14 for a request and 18 for a
                // response; with an empty body nothing is copied and the body ends at the
                // timestamp.
                timestampStartIndex += 8;
                Buffer.BlockCopy(jsonbyte, 0, headerBytes, timestampStartIndex, jsonbyte.Length);
            }

            networkStream.Write(headerBytes, 0, headerBytes.Length);

            //检查位 类似于奇偶校验
            byte crc = CRC8(headerBytes);
            // The check byte goes out as a third write, after the body it was computed from.
            networkStream.WriteByte(crc);
        }

        /// <summary>
        /// 读取消息包头
        /// 此方法默认网络字节序为大端（第一次请求包）
        /// 如果byte[0]发生错误，则后续的数据不再采用高位在前的方式
        /// </summary>
        /// <param name="networkStream"></param>
        /// <returns></returns>
        private int ReadMessageHeader(NetworkStream networkStream)
        {
            //TCCP + ch(1)
            byte[] prefix = new byte[5];
            // The 5-byte prefix and type byte are read only to advance the stream; neither is
            // checked, so request and response headers look alike here.
            networkStream.ReadExactly(prefix, 0, 5);

            byte[] lengthbyte = new byte[4];
            networkStream.ReadExactly(lengthbyte, 0, 4);
            int length = BitConverter.ToInt32(lengthbyte, 0);

            // GetNetworkOrder always returns false, so this branch always runs; on a little-endian
            // host HostToNetworkOrder swaps the bytes, turning wire bytes 00 00 00 19 into 25.
            if (!GetNetworkOrder())
            {
                //length不会超过int最大值
                length = System.Net.IPAddress.HostToNetworkOrder(length);
            }
            return length;
        }

        /// <summary>
        /// 循环冗余校验 CRC8算法
        /// </summary>
        public byte CRC8(byte[] buffer)
        {
            // CRC-8 with polynomial 0x07, initial value 0, most significant bit first and no final
            // XOR; each shift drops the high bit because the result is stored back into a byte.
            // Example: {0x01} shifts up seven times to 0x80, and the eighth step gives 0x00 ^ 0x07
            // = 0x07.
            byte crc = 0;
            //计算crc值
            for (int i = 0; i < buffer.Length; i++)
            {
                //异或后，这字节就处理完了，只是一个字节
                crc ^= buffer[i];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 0x80) != 0)
                    {
                        //先左移后异或
                        crc <<= 1;
                        crc ^= 0x07;
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// 获取当前站 ；网络序，大端传输
        /// </summary>
        /// <returns></returns>
        private bool GetNetworkOrder()
        {
            return false;
        }

        /// <summary>
        /// Only WriteData reads this flag; while it is null it acts as false.
        /// </summary>
        private static bool? IsNetworkOrder;

        #endregion

        /// <summary>
        /// 释放连接(可手动调用释放，尽早中断连接)
        /// </summary>
        public void Dispose()
        {
            // The client is closed before the stream and the client are disposed; each step is
            // skipped if its field is null.
            tcpClient?.Close();
            networkStream?.Dispose();
            tcpClient?.Dispose();
        }
    }
}
