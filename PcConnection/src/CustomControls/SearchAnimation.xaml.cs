/*
 * Code-behind for a user control with no logic of its own beyond InitializeComponent loading its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PcConnection.CustomControls
{
    /// <summary>
    /// SearchAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class SearchAnimation : UserControl
    {
        public SearchAnimation()
        {
            InitializeComponent();
        }
    }
}
