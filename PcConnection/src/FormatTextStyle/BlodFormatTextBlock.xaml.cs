/*
 * Splits the DataContext text into three runs, with the middle run taking the span between the
 * {%b1 and %b1} markers. The split is redone on each DataContext change. If either marker is
 * missing, the whole text goes into the first run and the other two are cleared.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PcConnection.FormatTextStyle
{
    /// <summary>
    /// BlodFormatTextBlock.xaml 的交互逻辑
    /// </summary>
    public partial class BlodFormatTextBlock : ContentControl
    {
        public BlodFormatTextBlock()
        {
            InitializeComponent();

            this.DataContextChanged += BlodFormatTextBlock_DataContextChanged;
        }

        private void BlodFormatTextBlock_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Expects text like "a{%b1bold%b1}c": "a" is shown plain, "bold" in bold, "c" plain.
            // Each marker is 4 characters long.
            string? value=DataContext?.ToString();
            try
            {
                // A missing opening marker gives -1, and IndexOf then throws on that start index.
                // A missing closing marker makes the Substring length negative. Both cases end in
                // the catch.
                int index1 = value.IndexOf("{%b1");
                int index2 = value.IndexOf("%b1}", index1);

                run1.Text = value.Substring(0, index1);
                run2.Text = value.Substring(index1+4,index2 - index1-4);
                run3.Text = value.Substring(index2+4);
            }
            catch 
            {
                run1.Text = value;
                run2.Text = "";
                run3.Text = "";
            }
        }
    }
}
