/*
 * Shows a guide animation whose ripple image becomes visible 2.5 seconds after the control is
 * built.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PcConnection.CustomControls
{
    /// <summary>
    /// GuidePageAnimation.xaml 的交互逻辑
    /// </summary>
    public partial class GuidePageAnimation : UserControl
    {
        public GuidePageAnimation()
        {
            InitializeComponent();

            // The call is not awaited, so the constructor returns at once and the delayed step
            // runs later.
            LoadAnimation();
        }

        async Task LoadAnimation()
        {
            await Task.Delay(2500);
            rippleAinimatioImage.Visibility = Visibility.Visible;
        }
    }
}
