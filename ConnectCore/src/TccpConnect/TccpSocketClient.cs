/*
 * Runs a length-prefixed, checksummed request/response protocol over one TCP connection to pair
 * this machine with a peer and, when the peer supports it, keep the link alive. Either
 * ConnectionRequest or ConnectionResponse drives a session. Both first answer the peer's ability
 * request and then its device-info request, and then exchange the connect message. Each session
 * ends either with the disconnect handshake and disposal or with a background heartbeat loop.
 * Every frame goes through WriteData and ReadData on the shared networkStream, and the heartbeat
 * task and SendNetworkShareRequest hold lockObject so their reads and writes do not overlap.
 * isConnected and isDispose are shared with the heartbeat task, which calls Reconnect to replace
 * the socket after a failed exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
namespace ConnectCore.TccpConnect
{
    public class TccpSocketClient : IDisposable
    {
        /// <summary>
        /// Cached MAC text shared by every instance. An empty value means it was not yet read or
        /// the last read failed, so the adapter is queried again on the next call.
        /// </summary>
        private static string bleMacStr = "";
        private TcpClient tcpClient;
        private NetworkStream networkStream;
        /// <summary>
        /// Tick count at construction. WriteData stamps each frame with the ticks elapsed since
        /// then, in 100-nanosecond units.
        /// </summary>
        private readonly long startTimestamp;
        private string ip;
        private ConnectTypes connectType;

        /// <summary>
        /// 判断对方是否支持鼠标键
        /// </summary>
        private bool has_mouse_button;

        /// <summary>
        /// 判断是否支持长连接
        /// </summary>
        private bool isLongConnectionSupported;

        /// <summary>
        /// Written by Dispose and the heartbeat task and read from callers' threads. While it is
        /// false, SendNetworkShareRequest returns at once and the heartbeat loop calls Reconnect.
        /// </summary>
        private volatile bool isConnected = true;

        /// <summary>
        /// Static and null by default. The only distinction drawn is true versus null-or-false,
        /// which decides whether a response's 0xC8 flag byte goes at body index 0 or 3.
        /// </summary>
        private static bool? IsNetworkOrder;

        private bool isDispose = false;
        /// <summary>
        /// Held around each whole frame exchange by the heartbeat task and SendNetworkShareRequest,
        /// so their reads and writes on the shared stream do not run at the same time.
        /// </summary>
        private object lockObject = new object();


        /// <summary>
        /// Takes the stream of an already connected client and gives reads and writes a 10-second
        /// timeout. ConnectionRequest later raises both to 40 seconds, and DisconnectAgreement sets
        /// them back to 10.
        /// </summary>
        public TccpSocketClient(TcpClient _tcpClient, string _ip, ConnectTypes _connectType)
        {
            connectType = _connectType;
            tcpClient = _tcpClient;
            networkStream = tcpClient.GetStream();
            networkStream.ReadTimeout = 10000;
            networkStream.WriteTimeout = 10000;
            startTimestamp = DateTime.Now.Ticks;
            ip = _ip;
        }
        public NetworkStream GetNetworkStream => networkStream;

        public TcpClient GetTcpClient => tcpClient;

        public bool HasMouseButton => has_mouse_button;

        /// <summary>
        /// 重连方法
        /// 属于连接端请求时或者响应端响应未超时的情况 进行断开连接的重连动作
        /// </summary>
        public void Reconnect()
        {
            try
            {
                // The old socket is closed before dialing again. If the dial returns null or
                // throws, the fields still point at the closed objects and isConnected stays
                // false, so the heartbeat loop retries after its next 10-second sleep.
                tcpClient?.Close();
                networkStream?.Dispose();
                tcpClient?.Dispose();
                // Dials the stored ip on fixed port 9000 with the stored connect type, then adopts
                // the new client's socket and stream. startTimestamp stays the one from this
                // instance.
                TccpSocketClient cc = TccpSocket.CreateConnectedClient(this.connectType, this.ip, 9000);
                if (cc != null)
                {
                    // Dispose may have run while dialing. In that case the new connection is
                    // closed instead of being taken over by a disposed instance.
                    if (isDispose)
                    {
                        cc.Dispose();
                        return;
                    }
                    this.tcpClient = cc.GetTcpClient;
                    this.networkStream = cc.GetNetworkStream;

                    isConnected = true;
                }
            }
            catch (Exception e)
            {
                SharedClass.Log.Error(e);
            }
        }

        /// <summary>
        /// Sets only ConnectResult, leaving tcpClient and networkStream null and startTimestamp at
        /// 0. The framing methods use networkStream directly, so a stream must be in place before
        /// any exchange.
        /// </summary>
        public TccpSocketClient()
        {
            ConnectResult = new ConnectResult();
        }

        /// <summary>
        /// Reads the default Bluetooth adapter's address synchronously by blocking on the async
        /// call, then formats it as six colon-separated uppercase hex bytes.
        /// </summary>
        private static string GetBluetoothMacFromBluetoothAdapter()
        {
            if (bleMacStr != "")
            {
                return bleMacStr;
            }
            try
            {
                // BluetoothAddress holds the 48-bit address in the low bytes of a 64-bit value. On
                // a little-endian host GetBytes puts the least significant byte first, so copying
                // indices 5 down to 0 puts the most significant byte first; for example,
                // 0x001122334455 becomes 00:11:22:33:44:55.
                var addressBytes = BitConverter.GetBytes(BluetoothAdapter.GetDefaultAsync().GetAwaiter().GetResult().BluetoothAddress);
                var macBytes = new byte[6];
                for (int i = 0; i < 6; i++)
                {
                    macBytes[i] = addressBytes[(5 - i)];
                }
                bleMacStr = BitConverter.ToString(macBytes).Replace("-", ":");
            }
            catch (Exception ex)
            {

            }
            // Any failure, including a missing adapter, is swallowed and the empty cache is
            // returned, so the mac field sent to the peer is then empty.
            return bleMacStr;
        }

        public ConnectResult ConnectResult { get; set; }

        /// <summary>
        /// Initiating side of pairing. After the ability and device-info exchanges it sends the
        /// 0x09 0x05 connect request, carrying this host's name and Bluetooth MAC, and then waits
        /// for the peer's verdict.
        /// </summary>
        public ConnectResult ConnectionRequest(Action cancelCallbackAction, ConnectTypes connectType = ConnectTypes.QRConnect)
        {
            ConnectResult = new ConnectResult { Ip = ip };
            try
            {
                AbilityExchange();
                DeviceInfoExchange(ConnectResult);

                TccpMessageData messageData = new TccpMessageData
                {
                    Operation = new byte[] { 0x09, 0x05 },
                    JsonData = SharedClass.Json.ToJson(new { brand = "Velteren", hostname = Dns.GetHostName(), mac = GetBluetoothMacFromBluetoothAdapter(), isReset = false })
                };

                WriteData(messageData, TccpMessageType.Request);

                if (cancelCallbackAction != null) //请求阻塞的情况下 需要放到线程中去回调 以免造成非正常等待
                {
                    cancelCallbackAction();
                }

                // The verdict read gets 40 seconds instead of 10. These timeouts stay on this
                // stream for later heartbeat reads until DisconnectAgreement resets them or
                // Reconnect swaps in a new stream.
                networkStream.ReadTimeout = 40000;
                networkStream.WriteTimeout = 40000;
                messageData = ReadData(TccpMessageType.Response);
                // Only connectCheck equal to 1 counts as success, and any other value yields
                // Failed. A parse error reaches the catch, which also yields Failed.
                bool connectCheck = SharedClass.Json.ToObject<dynamic>(messageData.JsonData)?.connectCheck == 1;
                ConnectResult.ConnectStatus = connectCheck ? ConnectResultStatus.Succeed : ConnectResultStatus.Failed;

                // The link is kept only when the peer accepted and also listed the heartbeat
                // service in AbilityExchange. Otherwise this side sends the disconnect request and
                // closes.
                if (!connectCheck || !isLongConnectionSupported)
                {
                    DisconnectAgreement();
                    Dispose();
                }
                else
                {
                    HeartbeatEnabled();
                }

                return ConnectResult;
            }
            catch (Exception e)
            {
                // Any read, write or parse error, including a timeout, marks the result Failed and
                // closes the socket, and the result object is still returned.
                SharedClass.Log.Error(e.Message);
                ConnectResult.ConnectStatus = ConnectResultStatus.Failed;
                Dispose();
            }
            return ConnectResult;
        }

        /// <summary>
        /// Answering side of pairing, mirroring ConnectionRequest. After the same two exchanges it
        /// reads the connect request, lets connectionComplete accept or reject it (null accepts),
        /// and writes back the verdict.
        /// </summary>
        public ConnectResult ConnectionResponse(Func<TccpSocketClient, bool> connectionComplete = null)
        {
            ConnectResult = new ConnectResult { Ip = ip };
            try
            {
                AbilityExchange();
                DeviceInfoExchange(ConnectResult);
                TccpMessageData messageData = ReadData(TccpMessageType.Request);

                dynamic dynamicData = SharedClass.Json.ToObject<dynamic>(messageData.JsonData);
                // This Succeed is provisional and is overwritten once connectionComplete has
                // decided.
                ConnectResult.ConnectStatus = ConnectResultStatus.Succeed;
                ConnectResult.DeviceName = dynamicData.deviceName;
                ConnectResult.BrandName = dynamicData.brandName;
                ConnectResult.Mac = dynamicData.mac;
                ConnectResult.IsReset = dynamicData.isReset;

                bool connectStatus = false;
                if (connectionComplete == null)
                {
                    connectStatus = true;
                }
                else
                {
                    // The callback receives this instance and runs before the verdict is written,
                    // so the peer keeps waiting until it returns.
                    connectStatus = connectionComplete(this);
                }

                // The received message is reused, so its Operation bytes are echoed and the
                // response carries the request's function code. connectCheck is 1 to accept and 0
                // to reject.
                messageData.JsonData = SharedClass.Json.ToJson(new { connectCheck = connectStatus ? 1 : 0, deviceName = "Velteren", brandName = Dns.GetHostName(), mac = GetBluetoothMacFromBluetoothAdapter(), isReset = false });
                WriteData(messageData, TccpMessageType.Response);

                ConnectResult.ConnectStatus = connectStatus ? ConnectResultStatus.Succeed : ConnectResultStatus.Failed;
                // When the link is not kept, this side waits for the peer's disconnect request
                // instead of sending one, which pairs with ConnectionRequest sending it.
                if (!connectStatus || !isLongConnectionSupported)
                {
                    DisconnectAgreement(false);
                    Dispose();
                }
                else
                {
                    HeartbeatEnabled();
                }


                return ConnectResult;
            }
            catch (Exception e)
            {
                SharedClass.Log.Error(e);
                ConnectResult.ConnectStatus = ConnectResultStatus.Failed;
                Dispose();

                return ConnectResult;
            }
        }

        /// <summary>
        /// 设备能力交换
        /// </summary>
        public void AbilityExchange()
        {
            // Both roles must call this first. It blocks until the peer's ability request arrives
            // and only then answers with result 1 and the fixed local service list, each entry at
            // version 0.
            var messageData = ReadData(TccpMessageType.Request);

            List<object> list = new List<object>() {
                new { servicename="com.meldaria.video",version=0},
                new { servicename="com.meldaria.audio",version=0},
                new { servicename="com.meldaria.input",version=0},
                new { servicename="com.meldaria.file",version=0},
                new { servicename="com.meldaria.hotspot",version=0},
                new { servicename="com.meldaria.copy_pictures_taking_photos",version=0},
                new { servicename="com.meldaria.copy_pictures_with_screenshot",version=0},
                new { servicename="com.meldaria.copy_files_with_gesture",version=0},
                new { servicename="com.meldaria.copy_text_with_gesture",version=0},
                new { servicename="com.meldaria.transfer_files_with_gesture",version=0},
                new { servicename="com.meldaria.heartbeat",version=0},
                new { servicename="com.meldaria.network_sharing", version=0} };
            // These flags come from the peer's list, not the local one. The heartbeat entry
            // decides whether the link is kept after pairing, and the mouse_button entry feeds
            // HasMouseButton.
            isLongConnectionSupported = HasAbilities(messageData.JsonData, "com.meldaria.heartbeat");
            has_mouse_button = HasAbilities(messageData.JsonData, "com.meldaria.mouse_button");

            messageData.JsonData = SharedClass.Json.ToJson(new
            {
                result = 1,
                contents = list
            });
            WriteData(messageData, TccpMessageType.Response);
        }

        /// <summary>
        /// Returns false for JSON that parses to null, lacks contents or has an empty list.
        /// Otherwise it returns true only on an exact, case-sensitive servicename match.
        /// </summary>
        private bool HasAbilities(string json,string name)
        {
            var AbilitiesMessageModel = SharedClass.Json.ToObject<AbilitiesMessageModel>(json);
            if (AbilitiesMessageModel==null||AbilitiesMessageModel.contents==null||AbilitiesMessageModel.contents.Count<1)
            {
                return false;
            }

            return AbilitiesMessageModel.contents.Exists(x => x.servicename == name);
        }

        /// <summary>
        /// Same check as HasAbilities, with the name fixed to the heartbeat service.
        /// </summary>
        private bool CheckHeartbeatAbilities(string json)
        {
            var AbilitiesMessageModel = SharedClass.Json.ToObject<AbilitiesMessageModel>(json);
            if (AbilitiesMessageModel == null || AbilitiesMessageModel.contents == null || AbilitiesMessageModel.contents.Count < 1)
            {
                return false;
            }
            return AbilitiesMessageModel.contents.Exists(x => x.servicename == "com.meldaria.heartbeat");
        }

        /// <summary>
        /// 设备信息交换
        /// </summary>
        /// <param name="connectResult"></param>
        public void DeviceInfoExchange(ConnectResult connectResult)
        {
            // Loops so that any number of 0x09 0x11 requests can come before the device-info
            // request, each one answered with result true.
            TccpMessageData messageData = null;

            while (true)
            {
                messageData = ReadData(TccpMessageType.Request);
                Console.WriteLine(messageData.JsonData);
                if (messageData.Operation[0] == 0x09 && messageData.Operation[1] == 0x11)
                {
                    messageData.JsonData = SharedClass.Json.ToJson(new { result = true });
                    WriteData(messageData, TccpMessageType.Response);
                }
                else
                {
                    // The first request with any other function code is taken as device info. Its
                    // port, deviceName and brandName are copied into connectResult, and the loop
                    // ends.
                    dynamic content = SharedClass.Json.ToObject<dynamic>(messageData.JsonData);
                    connectResult.Port = content.port;
                    connectResult.DeviceName = content.deviceName;
                    connectResult.BrandName = content.brandName;

                    // An empty JSON gives a response whose length field is 19: the 18 fixed
                    // response body bytes plus the check byte.
                    messageData.JsonData = "";
                    WriteData(messageData, TccpMessageType.Response);

                    break;
                }
            }
        }

        /// <summary>
        /// 断开链接协议请求和响应
        /// </summary>
        public void DisconnectAgreement(bool isSend = true)
        {
            // Restores the 10-second timeouts, replacing the 40 seconds set by ConnectionRequest.
            networkStream.ReadTimeout = 10000;
            networkStream.WriteTimeout = 10000;
            // Every error below is swallowed, so callers always go on to Dispose.
            try
            {
                // The sending side writes the 0x09 0x08 exit request and reads one response, whose
                // content is discarded.
                if (isSend)
                {
                    TccpMessageData disconnectRequestData = new TccpMessageData
                    {
                        Operation = new byte[] { 0x09, 0x08 },
                        JsonData = SharedClass.Json.ToJson(new { exit = true })
                    };
                    WriteData(disconnectRequestData, TccpMessageType.Request);
                    TccpMessageData disconnectResponseData = ReadData(TccpMessageType.Response);
                }
                else
                {
                    // The receiving side answers the peer's request, echoing its function code. It
                    // then reads one more byte, which returns once the peer closes, sends data or
                    // the 10-second timeout expires, and that read's errors are ignored.
                    TccpMessageData disconnectRequestData = ReadData(TccpMessageType.Request);
                    disconnectRequestData.JsonData = SharedClass.Json.ToJson(new { exit = true });
                    WriteData(disconnectRequestData, TccpMessageType.Response);

                    try
                    {
                        networkStream.ReadByte();

                    }
                    catch { }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 心跳
        /// </summary>
        private void HeartbeatEnabled()
        {
            // Starts a background loop that ends once isDispose is set. Every 10 seconds it
            // answers one heartbeat request from the peer, and after a failed exchange it calls
            // Reconnect on each cycle until a dial succeeds.
            Task.Run(() =>
            {
                while (!isDispose)
                {
                    Thread.Sleep(10000);
                    // Checked again after the sleep, so a Dispose during the wait stops the loop
                    // before it touches the closed stream.
                    if (isDispose)
                        return;
                    if (isConnected)
                    {
                        lock (lockObject)
                        {
                            try
                            {
                                // This side does not send heartbeats. It waits for the peer's
                                // request, bounded by the stream's read timeout, and echoes the
                                // function code back with result true.
                                TccpMessageData messageData = ReadData(TccpMessageType.Request);
                                messageData.JsonData = SharedClass.Json.ToJson(new { result = true });
                                WriteData(messageData, TccpMessageType.Response);
                            }
                            catch (Exception e)
                            {
                                // Any error marks the link lost, including a read timeout when no
                                // heartbeat arrives.
                                isConnected = false;
                            }
                        }
                    }
                    // Runs outside the lock, in the same cycle as the failure, before the loop
                    // sleeps again.
                    if (!isConnected)
                    {
                        Reconnect();
                    }
                }
            });
        }

        /// <summary>
        /// 主动发送开关网络共享请求
        /// 如果请求端不支持或者断开连接 就会返回false
        /// </summary>
        /// <param name="isOpen">开或关</param>
        public bool SendNetworkShareRequest(bool isOpen)
        {
            // Returns false at once while the link is down or disposed, without touching the
            // stream.
            if (!isConnected)
            {
                return false;
            }
            lock (lockObject)
            {
                try
                {
                    TccpMessageData messageData = new TccpMessageData
                    {
                        Operation = new byte[] { 0x09, 0x13 },
                        JsonData = SharedClass.Json.ToJson(new { hot_share = isOpen })
                    };
                    WriteData(messageData, TccpMessageType.Request);

                    // Frames are read as requests until one carries function code 0x09 0x13. Every
                    // other frame, a heartbeat request included, is printed and dropped without a
                    // reply.
                    while (true)
                    {

                        messageData = ReadData(TccpMessageType.Request);
                        Console.WriteLine(messageData.JsonData);
                        if (messageData.Operation[0] == 0x09 && messageData.Operation[1] == 0x13)
                        {
                            break;
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    // Any error, such as a timeout, yields false, and isConnected is left
                    // unchanged.
                    return false;
                }
            }
        }

        /// <summary>
        /// 处理网络共享请求
        /// </summary>
        /// <param name="isOpen"></param>
        private bool NetworkShareRequest(bool isOpen)
        {
            // Returns false whatever isOpen is.
            return false;
        }

        #region 底层方法

        /// <summary>
        /// 读取数据
        /// 读取数据的长度包括 5个字头(TCCP=4 + MessageType=1)+4字节的长度+2字节的功能码+4字节的预留(响应多4字节扩展)+8字节的时间戳+json串+1字节的校验码
        /// </summary>
        /// <returns></returns>
        private TccpMessageData ReadData(TccpMessageType readType)
        {
            // Reads one frame: the header, then the body field by field, then the check byte. For
            // a Response the first two body bytes still land in Operation, and the next eight are
            // skipped before the 8-byte timestamp.
            int dataLength = ReadMessageHeader(networkStream);
            // A length below 1 is raised as an exception. ReadExactly itself throws if the stream
            // ends mid-frame.
            if (dataLength < 1)
                throw new Exception("Socket Exception");
            TccpMessageData tccpData = new TccpMessageData { Operation = new byte[2] };
            networkStream.ReadExactly(tccpData.Operation, 0, 2);

            byte[] buffer = new byte[4];
            networkStream.ReadExactly(buffer, 0, buffer.Length);

            if (readType == TccpMessageType.Response) //响应 有4字节扩展字段
            {
                buffer = new byte[4];
                networkStream.ReadExactly(buffer, 0, buffer.Length);
            }
            buffer = new byte[8];
            networkStream.ReadExactly(buffer, 0, buffer.Length);


            //dataLength - 头 - 校验码 通过的头是包含功能码 主命令 总长度
            int jsonLength = dataLength - 14 - 1; //传过来的长度 - 头的长度（主命令+总长度+功能码）
            if (readType == TccpMessageType.Response) //响应 有4字节扩展字段 因此多4
            {
                jsonLength -= 4;
            }

            // jsonLength is the length field minus the 14 fixed body bytes (18 for responses) and
            // the check byte. For example, a request with length 35 carries 35 - 14 - 1 = 20 JSON
            // bytes. A length below 15 (19 for responses) makes it negative, and the allocation
            // throws.
            byte[] jsonBytes = new byte[jsonLength];
            networkStream.ReadExactly(jsonBytes, 0, jsonBytes.Length);

            tccpData.JsonData = Encoding.UTF8.GetString(jsonBytes, 0, jsonBytes.Length);
            // Consumes the trailing check byte so the stream lines up on the next frame. Its value
            // is discarded.
            networkStream.ReadByte();
            return tccpData;
        }

        /// <summary>
        /// 报文发送 发送字节流如下
        /// 消息头: 'T','C','C','P'(请求) 或 '%','%','%','%'(响应) + 主命令0x01 + 总长度(4字节)
        /// 请求 为 [功能码(两个字节) 预留(四个字节) timestamp(8个字节) data] + 校验码
        /// 响应 为 [标志(四个字节) 预留(两个字节) 功能码(两个字节) '%','%' timestamp(8个字节) data] + 校验码
        /// 总长度 = 14(请求) 或 18(响应) + json字节流长度 + 1字节校验码
        /// </summary>
        private void WriteData(TccpMessageData tccpData, TccpMessageType writeType)
        {
            // Writes the 9-byte header, then the body, then a CRC8 of the body alone. For example,
            // a response with 15 JSON bytes has the length field 18 + 15 + 1 = 34, sent as 00 00
            // 00 22.
            byte[] jsonBytes = Encoding.UTF8.GetBytes(tccpData.JsonData);

            int commandLength = writeType == TccpMessageType.Request ? 14 : 18; //功能码 + 预留 + 时间戳的长度

            byte[] msgGenTime = new byte[9];//4个字头 + 主命令 + 4字节的总长度

            if (writeType == TccpMessageType.Request)
            {
                // 请求数据流时候发送tccp四个字符
                msgGenTime[0] = Convert.ToByte('T');
                msgGenTime[1] = Convert.ToByte('C');
                msgGenTime[2] = Convert.ToByte('C');
                msgGenTime[3] = Convert.ToByte('P');
            }
            else
            {
                //回复响应时发送的%%%%
                for (int i = 0; i < 4; i++)
                {
                    msgGenTime[i] = Convert.ToByte('%');
                }
            }

            msgGenTime[4] = 0x01; //主命令

            byte[] commandLengthBytes = BitConverter.GetBytes(commandLength + jsonBytes.Length + 1); //主命令后的4个字节的长度有效数据长度值
            // GetBytes follows host byte order, so the reversal yields big-endian on a
            // little-endian host, which is the order ReadMessageHeader reads back.
            Array.Reverse(commandLengthBytes);
            Buffer.BlockCopy(commandLengthBytes, 0, msgGenTime, 5, commandLengthBytes.Length);

            networkStream.Write(msgGenTime, 0, msgGenTime.Length);

            msgGenTime = new byte[commandLength + jsonBytes.Length];

            if (writeType == TccpMessageType.Request) //数据流将功能字段写进去
            {
                msgGenTime[0] = tccpData.Operation[0];
                msgGenTime[1] = tccpData.Operation[1];
            }
            else
            {
                // The response flag goes in byte 3 unless IsNetworkOrder is true, in which case it
                // goes in byte 0. The remaining flag bytes and the two reserved bytes stay zero.
                if (IsNetworkOrder != true)
                    msgGenTime[3] = 0xC8;
                else
                    msgGenTime[0] = 0xC8;
            }

            if (writeType == TccpMessageType.Response)
            {
                // Response body layout: flag 0-3, reserved 4-5, function code 6-7, '%%' 8-9,
                // timestamp 10-17, JSON from 18. Request body layout: function code 0-1, reserved
                // 2-5, timestamp 6-13, JSON from 14.
                msgGenTime[6] = tccpData.Operation[0];
                msgGenTime[7] = tccpData.Operation[1];

                msgGenTime[8] = Convert.ToByte('%');
                msgGenTime[9] = Convert.ToByte('%');
            }

            int timeStampIndex = writeType == TccpMessageType.Request ? 6 : 10;

            // Elapsed ticks since construction, made big-endian on a little-endian host. The same
            // startTimestamp is kept across Reconnect.
            byte[] timestamp = BitConverter.GetBytes(DateTime.Now.Ticks - startTimestamp);
            Array.Reverse(timestamp);
            Buffer.BlockCopy(timestamp, 0, msgGenTime, timeStampIndex, 8);

            // Moves the index past the timestamp to the JSON start. An empty JSON leaves the body
            // at its fixed 14 or 18 bytes.
            if (jsonBytes.Length != 0)
            {
                timeStampIndex += 8;
                Buffer.BlockCopy(jsonBytes, 0, msgGenTime, timeStampIndex, jsonBytes.Length);
            }

            networkStream.Write(msgGenTime, 0, msgGenTime.Length);

            // The check byte covers only the body bytes just written, not the 9-byte header.
            byte checkCode = CRC8(msgGenTime);
            networkStream.WriteByte(checkCode);
        }

        /// <summary>
        /// 读取消息头 跳过TCCP字符和主命令 返回消息长度
        /// </summary>
        /// <returns></returns>
        private int ReadMessageHeader(NetworkStream networkStream)
        {
            // The four marker bytes and the main command byte are read and discarded, so request
            // and response markers are accepted alike.
            byte[] tccpAndTypeBytes = new byte[5];
            networkStream.ReadExactly(tccpAndTypeBytes, 0, 5);

            byte[] lengthBytes = new byte[4];
            networkStream.ReadExactly(lengthBytes, 0, 4);
            // HostToNetworkOrder swaps the bytes on a little-endian host, so the length is read as
            // big-endian, matching what WriteData produces.
            return IPAddress.HostToNetworkOrder(BitConverter.ToInt32(lengthBytes, 0));
        }

        /// <summary>
        /// Bitwise CRC-8 with polynomial 0x07, initial value 0, most significant bit first and no
        /// final XOR. For example, the single byte 0x01 shifts left seven times to 0x80, and the
        /// eighth step shifts out the top bit and XORs in 7, giving 0x07. An empty buffer gives 0.
        /// </summary>
        public byte CRC8(byte[] buffer)
        {
            byte crc = byte.MinValue;
            for (int i = 0; i < buffer.Length; ++i)
            {
                crc ^= buffer[i];
                for (int index = 0; index < 8; ++index)
                {
                    if ((crc & 128) != 0)
                    {
                        crc <<= 1;
                        crc ^= 7;
                    }
                    else
                        crc <<= 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// Returns false on every call.
        /// </summary>
        private bool GetNetworkOrder()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// A second call returns at once. Clearing isConnected and setting isDispose stops the
        /// heartbeat loop, and it makes a Reconnect already in progress close its new client.
        /// </summary>
        public void Dispose()
        {
            if (isDispose)
                return;
            isConnected = false;
            isDispose = true;
            tcpClient?.Close();
            networkStream?.Dispose();
            tcpClient?.Dispose();
        }
    }
}
