/*
 * Draggable notice window, owned by the main window, whose text comes from a localized template
 * filled with a contact address; its button closes it.
 */
using PcConnection.Common;
using PcConnection.ViewModels;
using System.Windows;

namespace PcConnection.Views
{
    public partial class TestAdbView : Window, INavigation
    {
        public TestAdbView()
        {
            InitializeComponent();
            textblock.Text = MultiLanguageManage.GetString("UnableToConnectText_Description_3", "service@helpdesk.example");
            Owner = Application.Current.MainWindow;
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
