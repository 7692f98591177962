/*
 * Code-behind for the device list control, which only loads its markup in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using PcConnection.ViewModels;

namespace PcConnection.Views
{
    /// <summary>
    /// BleConnectDeviceList.xaml 的交互逻辑
    /// </summary>
    public partial class BleConnectDeviceList : UserControl
    {
        public BleConnectDeviceList()
        {
            InitializeComponent();
        }

        private void BleConnectDeviceList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
