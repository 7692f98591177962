/*
 * Displays a single line of text that scrolls left in a loop when it is at least as wide as the
 * control, and stays still otherwise. The TextBlock sits in a Canvas so it keeps its full natural
 * width. Size changes on either the text or the control re-run the check that starts or stops the
 * single reused storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace EVROLIN.Views
{
    /// <summary>
    /// 超出显示区域跑马灯的 TextBlock
    /// </summary>
    public class MarqueeTextBlock : ContentControl
    {
        private TextBlock textBlock;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(MarqueeTextBlock), new PropertyMetadata(null));

        public MarqueeTextBlock()
        {
            textBlock = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Focusable = false };
            // Binds the inner text to this control's Text property.
            textBlock.SetBinding(TextBlock.TextProperty, new Binding() { Source = this, Path = new PropertyPath("Text") });

            Canvas panel = new Canvas();
            panel.Children.Add(textBlock);

            Content = panel;

            textBlock.SizeChanged += OnSizeChanged;
            SizeChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ActualWidth <= textBlock.ActualWidth)
            {
                BeginAnimation();
            }
            else
            {
                storyboard?.Stop();
            }
        }

        private Storyboard storyboard;

        public void BeginAnimation()
        {
            // Skipped until the control has been laid out.
            if (ActualWidth < 1) { return; }
            DoubleAnimation animation;
            if (storyboard == null)
            {
                animation = new DoubleAnimation();
                animation.RepeatBehavior = RepeatBehavior.Forever;
                Storyboard.SetTarget(animation, textBlock);
                Storyboard.SetTargetProperty(animation, new PropertyPath(Canvas.LeftProperty));
                storyboard = new Storyboard();
                storyboard.Children.Add(animation);
            }
            else
            {
                storyboard.Stop();
                animation = (DoubleAnimation)storyboard.Children[0];
            }
            double to = ActualWidth - textBlock.ActualWidth;
            // Equal widths reach this point from OnSizeChanged but give 0, so nothing scrolls.
            if (to >= 0) { return; }
            // Short overflows get 40 extra units of travel and longer ones 10. For example, a
            // control 200 wide with text 215 wide gives -15, padded to -55, lasting 3.75 s. Text
            // 300 wide gives -100, padded to -110, lasting 6.5 s. That is 20 units per second plus
            // one second.
            if (to > -30)
            {
                to = to - 40;
            }
            else
            {
                to = to - 10;
            }
            double seconds = -to / 20 + 1;
            animation.From = 0;
            animation.To = to;
            animation.Duration = TimeSpan.FromSeconds(seconds);
            storyboard.Begin();
        }
    }
}
