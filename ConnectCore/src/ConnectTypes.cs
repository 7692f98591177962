namespace ConnectCore
{
    /// <summary>
    /// 连接方式，NsdScanner 按它选择 mDNS TXT 的 type 值
    /// </summary>
    public enum ConnectTypes
    {
        /// <summary>
        /// 手机通过蓝牙请求PC (type=2, PhoneToPC)
        /// </summary>
        BleToPc,
        /// <summary>
        /// PC通过蓝牙请求手机 (type=4, PcToPhone)
        /// </summary>
        BleToPhone,
        /// <summary>
        /// 扫码连接 (type=8)
        /// </summary>
        QRConnect,
        /// <summary>
        /// USB网络共享 (type=16)
        /// </summary>
        UsbShare,
        /// <summary>
        /// NFC碰一碰
        /// </summary>
        Nfc,
        /// <summary>
        /// PC通过GATT请求手机，与 BleToPhone 同一路径
        /// </summary>
        Gatt = BleToPhone,
        /// <summary>
        /// 手机通过GATT请求PC，与 BleToPc 同一路径
        /// </summary>
        Wireless = BleToPc,
    }
}
