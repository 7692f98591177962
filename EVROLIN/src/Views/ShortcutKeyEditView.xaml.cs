/*
 * Code-behind for an editing control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace EVROLIN.Views
{
    /// <summary>
    /// ShortcutKeyEditView.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutKeyEditView : UserControl
    {
        public ShortcutKeyEditView()
        {
            InitializeComponent();
        }
    }
}
