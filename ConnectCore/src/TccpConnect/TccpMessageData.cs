using System.Collections.Generic;

namespace ConnectCore.TccpConnect
{
    /// <summary>
    /// TCCP报文：功能码(2字节) + JSON内容
    /// </summary>
    public class TccpMessageData
    {
        public byte[] Operation { get; set; }
        public string JsonData { get; set; }
    }

    /// <summary>
    /// 报文类型：请求头为"TCCP"，响应头为"%%%%"
    /// </summary>
    public enum TccpMessageType
    {
        Request = 0,
        Response = 1,
    }

    /// <summary>
    /// 服务能力交换报文
    /// </summary>
    public class AbilitiesMessageModel
    {
        public List<AbilityModel> contents { get; set; }
    }

    public class AbilityModel
    {
        public string servicename { get; set; }
        public int version { get; set; }
    }
}
