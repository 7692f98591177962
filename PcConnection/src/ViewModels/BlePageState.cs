using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using PcConnection.Common;
using System.Windows;
using System.Windows.Interop;

namespace PcConnection.ViewModels
{
    /// <summary>
    /// The numbers are set explicitly to stay stable; Welcome (0) is also the default value of this
    /// type.
    /// </summary>
    public enum BlePageState : int
    {
        /// <summary>
        /// 引导页面
        /// </summary>
        Welcome = 0,
        /// <summary>
        /// 搜索中页面
        /// </summary>
        Searching = 1,
        /// <summary>
        /// 找到设备展示页面
        /// </summary>
        DeviceList = 2,
    }
}
