/*
 * Shows a horizontally paged device list. Two commands shift the inner ScrollViewer by ItemWidth ×
 * ScrollCount pixels. The scroll-change handler keeps CanLeftScroll and CanRightScroll in step
 * with the offset, so bound arrows can show or hide. The ScrollViewer comes from the control's own
 * template and is found only once the control has loaded, so both commands depend on Loaded having
 * run first.
 */
using PcConnection.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PcConnection.CustomControls
{
    /// <summary>
    /// DeviceListBox.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceListBox : ListBox
    {
        public ICommand RightScrollCommand { get; set; }
        public ICommand LeftScrollCommand { get; set; } 
        public double ItemWidth { get; set; } = 220;
        public int ScrollCount { get; set; } = 2;
        public DeviceListBox()
        {
            InitializeComponent();
            RightScrollCommand = new RelayCommand(RightScroll);
            LeftScrollCommand = new RelayCommand(LeftScroll);

            // The template's visual tree exists only after loading, so the lookup runs in Loaded
            // and not in the constructor.
            Loaded += (s, e) =>
            {
                scrollViewer = this.FindSimpleVisualChild<ScrollViewer>(this);
            };
        }

        ScrollViewer? scrollViewer;
        /// <summary>
        /// Starts with the element itself, descends only through child index 0 at each level and
        /// returns the first node of type T.
        /// </summary>
        T? FindSimpleVisualChild<T>(DependencyObject element) where T:class
        {
            while (element is not null)
            {
                if (element is T)
                {
                    return element as T;
                }
                element = System.Windows.Media.VisualTreeHelper.GetChild(element, 0);
            }
            return null;
        }

        void RightScroll()
        {
            // Moves by ScrollCount item widths, for example 2 × 220 = 440 px.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + ItemWidth * ScrollCount);
        }

        void LeftScroll()
        {
            // Mirrors RightScroll: with the defaults, an offset of 1000 moves to 560.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - ItemWidth * ScrollCount);
        }

        public bool CanLeftScroll
        {
            get { return (bool)GetValue(CanLeftScrollProperty); }
            set { SetValue(CanLeftScrollProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CanLeftScroll.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CanLeftScrollProperty =
            DependencyProperty.Register("CanLeftScroll", typeof(bool), typeof(DeviceListBox),new FrameworkPropertyMetadata(false,FrameworkPropertyMetadataOptions.AffectsRender));

        public bool CanRightScroll
        {
            get { return (bool)GetValue(CanRightScrollProperty); }
            set { SetValue(CanRightScrollProperty, value); }
        }

        // Using a DependencyProperty as the backing store for CanRightScroll.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CanRightScrollProperty =
            DependencyProperty.Register("CanRightScroll", typeof(bool), typeof(DeviceListBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var sv = e.OriginalSource as ScrollViewer;
            // Right scrolling stays possible until the offset reaches ScrollableWidth. If the
            // content fits, ScrollableWidth and the offset are both 0, so both flags end up false.
            CanRightScroll = !(sv.ScrollableWidth == sv.HorizontalOffset);
            CanLeftScroll = sv.HorizontalOffset > 0;
        }
    }
}
