/*
 * Screen-cast view bound to a new CastScreenViewModel. Its disconnect button logs the click and
 * asks ScreenLinkManager to close the current link.
 */
using PcConnection.CustomControls;
using PcConnection.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace PcConnection.Views
{
    /// <summary>
    /// CastScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class CastScreenView : UserControl, INavigation
    {
        public CastScreenView()
        {
            InitializeComponent();
            DataContext = new CastScreenViewModel();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SharedClass.Log.Info("点击断开连接!");
            ScreenLinkManager.Instance.Close(false);
        }
    }
}
