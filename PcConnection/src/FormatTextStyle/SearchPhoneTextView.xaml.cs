/*
 * Shows the phone search title and a 60 second countdown, both driven by the SearchStatus held in
 * DataContext. Started shows the timer panel and restarts the count, while every other status
 * hides it, stops the timer and sets a different localized title. The one second DispatcherTimer
 * advances the shared TickIndex, and at 60 ticks it stops and runs the bound SearchTimeout
 * command.
 */
using PcConnection.Common;
using PcConnection.Converters;
using PcConnection.ViewModels;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PcConnection.FormatTextStyle
{
    /// <summary>
    /// SearchPhoneTextView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchPhoneTextView : UserControl
    {
        /// <summary>
        /// Created once in the constructor and reused for every search; it is only started and
        /// stopped, never recreated.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Ticks since the most recent Started status; the remaining seconds shown are 60 minus
        /// this count, so after 15 ticks the text reads "45 ".
        /// </summary>
        int TickIndex;
        public SearchPhoneTextView()
        {
            InitializeComponent();

            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            this.DataContextChanged +=SearchPhoneTextView_DataContextChanged;
                
        }

        /// <summary>
        /// Counts down from 60 once per second. At 60 ticks it stops and fires SearchTimeout once.
        /// </summary>
        private void DispatcherTimer_Tick(object? sender, EventArgs e)
        {
            TickIndex++;
            timeTextBlock.Text = (60-TickIndex).ToString() + " ";
           
            // The timer stops here, so this branch runs once per countdown; another run needs a
            // new Started, which sets TickIndex back to 0.
            if (TickIndex >= 60)
            {
                if (dispatcherTimer.IsEnabled)
                {
                    dispatcherTimer.Stop();
                }
                // With no command bound, the timeout passes and nothing runs.
                SearchTimeout?.Execute(null);
                
            }
        }

        private void SearchPhoneTextView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any status other than Started or Not is treated as stopped.
            if (e.NewValue is SearchStatus searchState)
            {
                if (searchState == SearchStatus.Started)
                {
                    timePanel.Visibility = Visibility.Visible;
                    if (!dispatcherTimer.IsEnabled)
                    {
                        dispatcherTimer.Start();
                    }
                    // Resetting the count on every Started restarts the 60 second countdown, even
                    // when the timer was already running.
                    TickIndex = 0;
                    // Set directly because the first tick only arrives a second later; after that,
                    // ticks write the number with a trailing space.
                    timeTextBlock.Text = "60";
                    mainTitleText.Text = MultiLanguageManage.GetString("SearchPhoneTitleText");
                }
                else if (searchState == SearchStatus.Not)
                {
                    timePanel.Visibility = Visibility.Hidden;
                    mainTitleText.Text = MultiLanguageManage.GetString("BeforeStartSearchText");
                    if (dispatcherTimer.IsEnabled)
                    {
                        dispatcherTimer.Stop();
                    }
                }
                else 
                {
                    timePanel.Visibility = Visibility.Hidden;
                    mainTitleText.Text = MultiLanguageManage.GetString("SearchStoppedText");
                    if (dispatcherTimer.IsEnabled)
                    {
                        dispatcherTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same text block as the countdown but with an S suffix, for example 5 gives
        /// "5S", so whichever of the two writes last is what shows.
        /// </summary>
        public void UpdateTimeValue(int _value)
        {
            // Values below 1 clear the text, so no "0S" is ever shown.
            if(_value < 1)
            {
                timeTextBlock.Text = "";
                return;
            }
            timeTextBlock.Text = _value.ToString() + "S"; 
        }

        /// <summary>
        /// Forwards a changed value to UpdateTimeValue; the new value must be a boxed int or the
        /// cast throws.
        /// </summary>
        private static void OnTimeTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchPhoneTextView)d).UpdateTimeValue((int)e.NewValue);
        }


        public ICommand SearchTimeout
        {
            get { return (ICommand)GetValue(SearchTimeoutProperty); }
            set { SetValue(SearchTimeoutProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SearchTimeout.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SearchTimeoutProperty =
            DependencyProperty.Register("SearchTimeout", typeof(ICommand), typeof(SearchPhoneTextView));
    }
}
