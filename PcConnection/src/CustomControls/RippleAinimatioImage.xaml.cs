/*
 * Code-behind for a user control whose only logic is InitializeComponent plus four dependency
 * properties: an image source, an animation switch, and the image's width and height. Each CLR
 * property only wraps GetValue or SetValue. WPF bindings and XAML set dependency properties
 * directly and skip the wrapper, so logic placed in a setter would not always run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PcConnection.CustomControls
{
    /// <summary>
    /// RippleAinimatioImage.xaml 的交互逻辑
    /// </summary>
    public partial class RippleAinimatioImage : UserControl
    {

        public RippleAinimatioImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 图片源
        /// </summary>
        public static readonly DependencyProperty SourceImageProperty =
            DependencyProperty.Register("SourceImage", typeof(ImageSource), typeof(RippleAinimatioImage));

        /// <summary>
        /// Registered with no metadata, so its default is null until a source is set.
        /// </summary>
        public ImageSource SourceImage
        {
            get { return (ImageSource)GetValue(SourceImageProperty); }
            set { SetValue(SourceImageProperty, value); }
        }

        /// <summary>
        /// 是否允许图片动画
        /// </summary>
        public static readonly DependencyProperty IsEnabledImageAnimationProperty =
            DependencyProperty.Register("IsEnabledImageAnimation", typeof(bool), typeof(RippleAinimatioImage));

        /// <summary>
        /// Registered with no metadata, so the flag defaults to false.
        /// </summary>
        public bool IsEnabledImageAnimation
        {
            get { return (bool)GetValue(IsEnabledImageAnimationProperty); }
            set { SetValue(IsEnabledImageAnimationProperty, value); }
        }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
         DependencyProperty.Register("ImageWidth", typeof(double), typeof(RippleAinimatioImage), new FrameworkPropertyMetadata(double.NaN));

        /// <summary>
        /// ImageWidth and ImageHeight default to NaN, the value WPF's Width and Height use to mean
        /// automatic sizing.
        /// </summary>
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// 图片高度
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(RippleAinimatioImage), new FrameworkPropertyMetadata(double.NaN));

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

    }
}
