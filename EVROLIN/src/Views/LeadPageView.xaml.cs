/*
 * Shows a lead page until the user opts out. Ticking the checkbox and pressing the button creates
 * an empty marker file in the working directory, and NeedShowLeadPage reports true only while that
 * file is absent.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EVROLIN.Views
{
    /// <summary>
    /// LeadPageView.xaml 的交互逻辑
    /// </summary>
    public partial class LeadPageView : UserControl
    {
        public Action Closed;

        public LeadPageView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ReminderCheckBox.IsChecked == true)
            {
                try
                {
                    // File errors are ignored, and Closed still fires.
                    System.IO.File.Create("LeadPageMarking").Close();
                }
                catch
                {

                }
            }

            Closed?.Invoke();
        }

        public static bool NeedShowLeadPage()
        {
            return !System.IO.File.Exists("LeadPageMarking");
        }
    }
}
