/*
 * Code-behind for the Bluetooth connect view: it loads the markup and gives each instance its own
 * new BleConnectViewModel as data context.
 */
using System.Windows;
using System.Windows.Controls;

using ConnectCore;

using PcConnection.ViewModels;
using PcConnection.FormatTextStyle;

using PcConnection.CustomControls;

namespace PcConnection.Views
{
    /// <summary>
    /// BleConnectView.xaml 的交互逻辑
    /// </summary>
    public partial class BleConnectView : UserControl, INavigation
    {
        public BleConnectView()
        {
            InitializeComponent();
            DataContext = new BleConnectViewModel();
        }
    }
}
