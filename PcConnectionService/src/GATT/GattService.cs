/*
 * Runs a Bluetooth LE GATT server with one service and two local characteristics, and routes their
 * read and write requests to two handler objects chosen by the characteristic's UUID. Construction
 * starts initialization in the background: the server is created, and if that fails the radio is
 * switched on and creation is tried once more, then undirected advertising starts. StartConnectAdv
 * restarts advertising aimed at a target MAC and returns whatever the phone-bound handler reports
 * within the timeout. Connection requests raised by the PC-bound handler go to
 * GattConnectingRequest, and its answer is notified back to the device. ServiceProvider and the
 * cached radio are shared by all of these paths, and Dispose detaches everything InitGattServer
 * attached.
 */
#nullable enable
using SharedClass;
using SharedClass.ProcessCallShared.Models;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Radios;
using Windows.Storage.Streams;

namespace PcConnectionService.GATT;
public class GattService
{
    /// <summary>
    /// Exposed through CurrentAdvertisementStatus: StartAdvertising sets Starting and then Opened
    /// or Aborted, and StopAdvertising sets Stopped.
    /// </summary>
    public enum AdvertisementStatus
    {
        Stopped,
        Starting,
        Opened,
        Aborted,
    }
    /// <summary>
    /// GATT广播
    /// 提供GATT连接到PC的连接参数
    /// </summary>
    public GattServiceProvider? ServiceProvider;
    //请求连接WIFI Direct的回调
    public Func<string, RequestConnectionResult>? GattConnectingRequest { get; set; }

    /// <summary>
    /// Created with the ToPhone UUID, so its requests go to toPhoneHandler; null until
    /// InitGattServer succeeds.
    /// </summary>
    GattLocalCharacteristic? SendCharacteristic;
    /// <summary>
    /// Created with the ToPc UUID, so its requests go to toPcHandler, and NotifyP2PGO sends its
    /// notifications through it; null until InitGattServer succeeds.
    /// </summary>
    GattLocalCharacteristic? ReceiveFileCharacteristic;
    readonly GattToPcHandler toPcHandler;
    readonly GattToPhoneHandler toPhoneHandler;
    /// <summary>
    /// Filled lazily by GetBluetoothState and RestartBluetooth; OpenBluetooth's parameter of the
    /// same name shadows it, so a lookup made inside OpenBluetooth is not stored here.
    /// </summary>
    Radio? bluetoothRadio;//蓝牙设备
    /// <summary>
    /// Set false after each StartAdvertising call on the provider and true once StopAdvertising's
    /// call finishes without throwing.
    /// </summary>
    public bool IsStopped = false;//广播是否已停止

    public GattService()
    {
        // The returned task is not awaited, so initialization runs concurrently with the rest of
        // the constructor and the handlers below can be used before the GATT server exists or
        // advertising has started. A fault in it is logged.
        //不阻塞:ServerRpcProxy 构造完才注册 IServerRpc 管道,PcConnection 见不到管道会结束本服务
        InitAsync().ContinueWith(t => Log.Error("[GattService]init", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        // The PC-bound handler is given OnGattConnectingRequest as its callback, which is how
        // connection requests reach GattConnectingRequest.
        toPcHandler = new(OnGattConnectingRequest);
        toPhoneHandler = new();
    }
    private async Task InitAsync()
    {
        // The second InitGattServer result is not checked, so StartAdvertising(0) runs even when
        // the server still does not exist; in that case the start fails inside StartAdvertising's
        // try block and the status ends as Aborted.
        var result = await this.InitGattServer();
        if (result == false)
        {
            await this.OpenBluetooth();
            await this.InitGattServer();
        }
        this.StartAdvertising(0);//PC端初始化的时候如果没有指定目标MAC,就Start
    }
    /// <summary>
    /// 尝试打开蓝牙
    /// </summary>
    async Task OpenBluetooth(Radio? bluetoothRadio = null)
    {
        // Without an argument, the first radio of kind Bluetooth is used.
        if (bluetoothRadio == null)
        {
            var bluetooth = from radio in await Radio.GetRadiosAsync()
                            where radio.Kind == RadioKind.Bluetooth
                            select radio;
            bluetoothRadio = bluetooth.FirstOrDefault();
        }
        if (bluetoothRadio == null) { Log.Error($"无法打开蓝牙,未找到蓝牙设备!"); return; }
        if (bluetoothRadio.State != RadioState.On)
        {
            // Only Allowed counts as success; a refusal is logged but not reported to the caller,
            // who must check the radio state again.
            var status = await bluetoothRadio.SetStateAsync(RadioState.On);
            if (status != RadioAccessStatus.Allowed)
            {
                /*Unspecified:访问状态未指定
                 * DeniedByUse:用户设置导致无权限访问(通常是在无限隐私设置页面设置了拒绝)
                 * DeniedBySystem:用户没有权限访问无线电*/
                Log.Error($"open {bluetoothRadio.Kind} failed:{status}");
                Log.Info("Unspecified:访问状态未指定 \r\nDeniedByUse:用户设置导致无权限访问(通常是在无限隐私设置页面设置了拒绝)\r\n" +
                    "DeniedBySystem:用户没有权限访问无线电");
            }
            else
            {
                Log.Info("open bluetooth!");
            }
        }
    }
    /// <summary>
    /// 获取蓝牙设备状态是否可用
    /// </summary>
    /// <returns>返回状态不为关闭且物理按钮打开(非飞行模式)则返回true</returns>
    bool GetBluetoothState()
    {
        if (bluetoothRadio == null)
        {
            // Blocks on the async radio query because this is called from the synchronous
            // advertising path.
            var radios = Radio.GetRadiosAsync().GetAwaiter().GetResult();
            bluetoothRadio = radios.FirstOrDefault(radio => radio.Kind == RadioKind.Bluetooth);
        }
        if (bluetoothRadio == null) return false;
        // Any state other than On, including Disabled when the hardware switch or airplane mode is
        // off, counts as unavailable.
        return bluetoothRadio.State == RadioState.On;
    }
    /// <summary>
    /// 尝试重启蓝牙适配器
    /// </summary>
    /// <returns></returns>
    async Task RestartBluetooth()
    {
        if (bluetoothRadio == null)
        {
            var radios = await Radio.GetRadiosAsync();
            bluetoothRadio = radios.FirstOrDefault(radio => radio.Kind == RadioKind.Bluetooth);
        }
        if (bluetoothRadio == null) { Log.Error($"Bluetooth device not found!"); return; }
        // The radio is switched off and given 500 ms before OpenBluetooth switches it on again; if
        // it is already off, only the switch-on happens.
        if (bluetoothRadio.State == RadioState.On)
        {
            await bluetoothRadio.SetStateAsync(RadioState.Off);
            await Task.Delay(500);
        }
        await this.OpenBluetooth(bluetoothRadio);
    }
    /// <summary>
    /// Called by toPcHandler with the request JSON; if no callback is set the result is null and
    /// the device is sent the 0xFF refusal. Wait does not throw on notify errors because
    /// NotifyP2PGO catches and logs them.
    /// </summary>
    void OnGattConnectingRequest(string requestJson)
    {
        var p2pInfo = GattConnectingRequest?.Invoke(requestJson);
        Thread.Sleep(500);
        //连接请求完成则发送对应wifi直连的连接参数
        this.NotifyP2PGO(p2pInfo).Wait();
    }
    /// <summary>
    /// 初始化GATT服务器
    /// </summary>
    /// <returns>创建成功返回true</returns>
    public async Task<bool> InitGattServer()
    {
        // Only the first successful call creates anything; later calls return true at once. An
        // early failure leaves ServiceProvider null, so the next call starts from scratch.
        if (ServiceProvider == null)
        {
            //创建服务器提供程序
            var result = await GattServiceProvider.CreateAsync(GattParameterConfiguration.ServiceUuid);
            if (result.Error != BluetoothError.Success)
            {
                Log.Error($"[InitGattServer]{result.Error}");
                return false;
            }
            //创建服务提供者->PC发送消息给设备的Characteristic
            var sendCharacteristicResult = await result.ServiceProvider.Service.CreateCharacteristicAsync(GattParameterConfiguration.ToPhoneCharacteristicUuid,
            GattParameterConfiguration.SendParameters);
            if (sendCharacteristicResult.Error != BluetoothError.Success)
            {
                Log.Error($"[InitGattServer]->CreateCharacteristicAsync{sendCharacteristicResult.Error}");
                return false;
            }
            //创建服务提供者->设备发送文件给PC的Characteristic
            var receiveFileCharacteristicResult = await result.ServiceProvider.Service.CreateCharacteristicAsync(GattParameterConfiguration.ToPcCharacteristicUuid,
            GattParameterConfiguration.ReceiveParameters);
            if (receiveFileCharacteristicResult.Error != BluetoothError.Success)
            {
                Log.Error($"[InitGattServer]->CreateCharacteristicAsync{receiveFileCharacteristicResult.Error}");
                return false;
            }
            //GATT服务广告启动或者停止的时候触发事件
            ServiceProvider = result.ServiceProvider;
            // ServiceProvider, assigned just above, is set only after both characteristics exist,
            // so a non-null ServiceProvider means both characteristic fields are set; Dispose
            // relies on this with its null-forgiving operators.
            ServiceProvider.AdvertisementStatusChanged += ServiceProvider_AdvertisementStatusChanged;
            //数据发送特征
            SendCharacteristic = sendCharacteristicResult.Characteristic;
            // Both characteristics share these three handlers, which tell them apart by
            // sender.Uuid.
            SendCharacteristic.WriteRequested += OnWriteRequested;
            SendCharacteristic.ReadRequested += OnReadRequested;
            SendCharacteristic.SubscribedClientsChanged += OnSubscribedClientsChanged;
            //文件发送特征
            ReceiveFileCharacteristic = receiveFileCharacteristicResult.Characteristic;
            ReceiveFileCharacteristic.WriteRequested += OnWriteRequested;
            ReceiveFileCharacteristic.ReadRequested += OnReadRequested;
            ReceiveFileCharacteristic.SubscribedClientsChanged += OnSubscribedClientsChanged;
            Log.Info("Gatt Service initialization is complete!");
        }
        return true;
    }
    private void OnSubscribedClientsChanged(GattLocalCharacteristic sender, object args)
    {
        Log.Info($"Subscribed clients changed:{sender.SubscribedClients.Count} [{sender.Uuid}]:{sender.SubscribedClients.Count}");
        // When either characteristic drops to zero subscribers, both handlers are disposed, even
        // if the other characteristic still has subscribers.
        if (sender.SubscribedClients.Count < 1)//如果没有任何数据服务特征的接收者
        {
            toPcHandler.Dispose();
            toPhoneHandler.Dispose();

        }
    }

    private void ServiceProvider_AdvertisementStatusChanged(GattServiceProvider sender, GattServiceProviderAdvertisementStatusChangedEventArgs args)
    {
        Log.Info($"Gatt advertisement status changed:{args.Status}  Error:{args.Error}");
    }

    /// <summary>
    /// async void, so nothing here catches an exception thrown by a handler.
    /// </summary>
    async void OnReadRequested(GattLocalCharacteristic sender, GattReadRequestedEventArgs args)
    {
        Log.Info("GATT read requested. (PC send message)");
        // The ToPhone UUID goes to toPhoneHandler; any other UUID, in practice the ToPc
        // characteristic, goes to toPcHandler.
        if (sender.Uuid == GattParameterConfiguration.ToPhoneCharacteristicUuid)
        {
            await toPhoneHandler.ReadRequested(args);
        }
        else
        {
            await toPcHandler.ReadRequested(args);
        }
    }
    async void OnWriteRequested(GattLocalCharacteristic sender, GattWriteRequestedEventArgs args)
    {
        Log.Info("GATT write requested. (PC receive messages)");
        if (sender.Uuid == GattParameterConfiguration.ToPhoneCharacteristicUuid)
        {
            await toPhoneHandler.WriteRequested(args);
        }
        else
        {
            await toPcHandler.WriteRequested(args);
        }
    }
    /// <summary>
    /// 发送Wifi直连的参数到手机端
    /// </summary>
    public async Task NotifyP2PGO(RequestConnectionResult? p2pInfo)
    {
        try
        {
            DataWriter writer = GetNotifyValue(p2pInfo);
            // If the server was never created, the null characteristic throws here and is logged
            // like any other notify failure.
            await ReceiveFileCharacteristic!.NotifyValueAsync(writer.DetachBuffer());
        }
        catch (Exception ex)
        {
            Log.Error("GATT Notify Exception:" + ex.Message);
        }
    }
    DataWriter GetNotifyValue(RequestConnectionResult? p2pInfo)
    {
        DataWriter writer = new();
        // Accepted requests are sent as JSON holding the SSID, password, channel and BSSID, with
        // Protocol fixed at 0 and the fixed port 13895; a null result or CanConnection false sends
        // a single 0xFF byte, a byte that never occurs in UTF-8 text, so the receiver can tell the
        // two apart.
        if (p2pInfo?.CanConnection == true)
        {
            var data = new
            {
                p2pInfo.Ssid,
                p2pInfo.Password,
                Protocol = 0,
                Port = 13895,//WIFI直连固定端口
                Chanel = p2pInfo.Channel,
                Bssid = p2pInfo.Bssid
            };
            var json = Json.ToJson(data);
            writer.WriteString(json);
            Log.Info("GATT Notify:" + json);
        }
        else
        {
            writer.WriteByte(255);
            Log.Info("GATT Notify: 0xff");
        }

        return writer;
    }
    /// <summary>
    /// 开启到指定MAC地址的GATT广告
    /// 用于发起蓝牙连接请求
    /// </summary>
    /// <param name="requestInfo">WIFI直连连接请求信息</param>
    /// <param name="timeout">超时时间，单位s</param>
    public bool StartConnectAdv(RequestConnectionPhoneModel requestInfo, int timeout)
    {
        // StopAdvertising also disposes both handlers, so the phone handler is re-armed with
        // InitConnect only after directed advertising has started.
        StopAdvertising();

        Thread.Sleep(200);//等待停止完成
        bool result = StartAdvertising(requestInfo.TargetMac);
        if (result)
        {
            this.toPhoneHandler.InitConnect();
            // timeout is in seconds, and this call's result becomes the method's return value.
            result = this.toPhoneHandler.GetConnectResult(timeout);
        }
        Thread.Sleep(300);//等待对方完成连接
        // Advertising is stopped on success and on failure, so nothing advertises after this until
        // StartAdvertising is called again.
        StopAdvertising();
        return result;
    }
    /// <summary>
    /// 当前广播状态
    /// </summary>
    public AdvertisementStatus CurrentAdvertisementStatus { get; private set; }
    /// <summary>
    /// 开启去往指定MAC地址的广播
    /// </summary>
    /// <param name="targetMac">特定mac mac为0则是无定向广播</param>
    /// <param name="canRestartBluetooth">允许重启蓝牙</param>
    /// <returns></returns>
    public bool StartAdvertising(ulong targetMac = 0
        , bool canRestartBluetooth = true)
    {
        // Starting remains visible for the whole time the retries below are blocking.
        CurrentAdvertisementStatus = AdvertisementStatus.Starting;
        var result = false;
        try
        {
            result = StartAdvertisingCore(targetMac, canRestartBluetooth);
        }
        catch (Exception ex)
        {
            Log.Error("[StartAdvertising]", ex);
        }
        // Any exception from the start path is logged and reported as Aborted; the log line below
        // is written whether or not advertising started.
        CurrentAdvertisementStatus = result ? AdvertisementStatus.Opened : AdvertisementStatus.Aborted;
        Log.Info("start advertising to target MAC success.");
        return result;
    }
    bool StartAdvertisingCore(ulong targetMac, bool canRestartBluetooth = true)
    {
        // Worst case: five attempts, a radio restart, then five more attempts.
        if (TryStartAdvertising(targetMac)) return true;
        //当失败且允许重启蓝牙时重启蓝牙
        var result = false;
        if (canRestartBluetooth)
        {
            RestartBluetooth().Wait();
            result = TryStartAdvertising(targetMac);
        }
        return result;
    }
    /// <summary>
    /// 尝试启动广播
    /// </summary>
    /// <param name="targetMac"></param>
    /// <returns>成功则为true</returns>
    bool TryStartAdvertising(ulong targetMac)
    {
        //检查蓝牙是否可用:物理按键打开(非飞行模式+蓝牙为Off状态),状态不是Off
        if (!GetBluetoothState())
        {
            Log.Info("Bluetooth.State==OFF");
            return false;
        }
        //尝试打开广告
        var advertisingParameters = new GattServiceProviderAdvertisingParameters();
        var writer = new DataWriter();//写入广告信息
        // targetMac 0 gives the undirected advertisement used at startup.
        writer.WriteBytes(GattParameterConfiguration.GetBroadcastData(targetMac));
        advertisingParameters.IsConnectable = true;
        advertisingParameters.IsDiscoverable = true;
        advertisingParameters.ServiceData = writer.DetachBuffer();
        // Each attempt polls the status twice at 100 ms intervals; for undirected advertising a
        // failed attempt waits another second, so five failures take about 6 s against about 1 s
        // for a directed target.
        for (int i = 0; i < 5; i++)
        {
            //如果广播状态不是已创建(已停止/已中止/已启动),总之就是不是可用的状态 则停止广播重新打开
            if (ServiceProvider!.AdvertisementStatus != GattServiceProviderAdvertisementStatus.Created)
            {
                // A freshly created provider is in Created and is started directly; any other
                // state is stopped first, which also disposes both handlers and sets
                // CurrentAdvertisementStatus to Stopped until StartAdvertising overwrites it.
                StopAdvertising();
            }
            //StartAdvertising同步运行速度会比较快(在100ms就返回),异步则需要200-400ms，总之StartAdvertising答应执行后会不断的堵塞直到运行完成
            ServiceProvider.StartAdvertising(advertisingParameters);
            IsStopped = false;

            Thread.Sleep(100);
            if (ServiceProvider.AdvertisementStatus == GattServiceProviderAdvertisementStatus.Started) break;
            Thread.Sleep(100);
            if (ServiceProvider.AdvertisementStatus == GattServiceProviderAdvertisementStatus.Started) break;
            if (targetMac == 0)
            {
                Thread.Sleep(1000);
            }
            // Logged after every failed attempt, including the fifth, after which the loop ends
            // without another try.
            Log.Warning("start advertising, Try to restart:" + (i + 1));
        }
        if (ServiceProvider.AdvertisementStatus == GattServiceProviderAdvertisementStatus.Started)
        {
            Log.Info("start advertising succeed:" + targetMac);
            return true;
        }
        else
        {
            Log.Error($"failed to turn on the advertising({targetMac})!  Status:{ServiceProvider.AdvertisementStatus}");
        }
        return false;
    }

    /// <summary>
    /// 停止Gatt广播,等待下一轮的GATT发现
    /// </summary>
    public void StopAdvertising()
    {
        // Set before the null check, so the status reads Stopped even when no server exists.
        CurrentAdvertisementStatus = AdvertisementStatus.Stopped;
        if (ServiceProvider == null) return;
        toPhoneHandler?.Dispose();
        toPcHandler?.Dispose();
        //微软官方文档写明停止方法不会产生任何异常，然而发生过停止广播的时候产天线物理按钮关闭导致的蓝牙无法执行停止造成异常
        try
        {
            // The stop call is skipped when the provider is already Stopped, but IsStopped is
            // still set to true.
            if (ServiceProvider?.AdvertisementStatus != GattServiceProviderAdvertisementStatus.Stopped)
                ServiceProvider?.StopAdvertising();
            IsStopped = true;
            Log.Info("[GATT]call stop advertising:" + ServiceProvider?.AdvertisementStatus.ToString());
        }
        catch (Exception ex)
        {
            Log.Error("[GATT]call stop advertising:" + ex.Message);
        }
    }
    /// <summary>
    /// Stops advertising first, which disposes both handlers, then detaches each event handler
    /// InitGattServer attached and clears the fields; with ServiceProvider null again, a later
    /// InitGattServer call builds a fresh server.
    /// </summary>
    public void Dispose()
    {
        StopAdvertising();
        if (ServiceProvider == null) return;
        //释放广播身份信息
        this.ServiceProvider!.AdvertisementStatusChanged -= ServiceProvider_AdvertisementStatusChanged;
        ServiceProvider = null;
        //释放TO PC特性
        SendCharacteristic!.WriteRequested -= OnWriteRequested;
        SendCharacteristic.ReadRequested -= OnReadRequested;
        SendCharacteristic.SubscribedClientsChanged -= OnSubscribedClientsChanged;
        SendCharacteristic = null;
        //释放文件接收特性
        ReceiveFileCharacteristic!.WriteRequested -= OnWriteRequested;
        ReceiveFileCharacteristic.ReadRequested -= OnReadRequested;
        ReceiveFileCharacteristic.SubscribedClientsChanged -= OnSubscribedClientsChanged;
        ReceiveFileCharacteristic = null;
        Log.Info($"Gatt server dispose!");
    }
}
