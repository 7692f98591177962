/*
 * Positions a warning text on a canvas so that its right edge sits 70 units right of the origin.
 * The position is recomputed on load and whenever visibility changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace EVROLIN.Views
{
    /// <summary>
    /// ShortcutKeyConflictWarningView.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutKeyConflictWarningView : UserControl
    {
        public ShortcutKeyConflictWarningView()
        {
            InitializeComponent();
            this.Loaded += ShortcutKeyConflictWarningView_Loaded;
        }

        private void ShortcutKeyConflictWarningView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // For example, a text 200 wide gets Left -130. Redoing this when visibility changes
            // uses the width measured at that moment.
            Canvas.SetLeft(this.WarningTextView, - this.WarningTextView.ActualWidth + 70);
        }

        private void ShortcutKeyConflictWarningView_Loaded(object sender, RoutedEventArgs e)
        {
            Canvas.SetLeft(this.WarningTextView, -this.WarningTextView.ActualWidth + 70);
            this.IsVisibleChanged += ShortcutKeyConflictWarningView_IsVisibleChanged;
        }
    }
}
