/*
 * Settings window whose only working control, the button, closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace PcConnection.Views
{
    /// <summary>
    /// SettingsPage.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsPage : Window
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
        private void LockTimeChanged(int newValue)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
