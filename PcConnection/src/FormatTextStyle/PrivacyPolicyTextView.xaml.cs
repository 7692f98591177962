/*
 * Builds an agreement check box whose label is a localized sentence with two marked spans,
 * {%u1…%u1} and {%u2…%u2}. Marked spans become buttons that open the terms and policy pages in the
 * default browser. Other pieces become text blocks, and all pieces are added in order to
 * stackPanel. If building throws, the label falls back to one text block holding the string as far
 * as it had been rewritten.
 */
using PcConnection.Common;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace PcConnection.FormatTextStyle
{
    /// <summary>
    /// PrivacyPolicyTextView.xaml 的交互逻辑
    /// </summary>
    public partial class PrivacyPolicyTextView : CheckBox
    {
        Button button1 = new Button();
        Button button2 = new Button();

        public PrivacyPolicyTextView()
        {
            InitializeComponent();

            string _text = MultiLanguageManage.GetString("AggrementMainText");

            try
            {
                // Titles are read before the markers are replaced, since the replacement removes
                // what the regex looks for. A missing marker pair gives an empty title.
                string link1_title = GetPolicyText(_text, "{%u1", "%u1}");
                string link2_title = GetPolicyText(_text, "{%u2", "%u2}");
                _text = _text.Replace("{%u1", "###");
                _text = _text.Replace("%u1}", "###");
                _text = _text.Replace("{%u2", "###");
                _text = _text.Replace("%u2}", "###");

                var strs = _text.Split("###", StringSplitOptions.None);

                foreach(var text in strs)
                {
                    // Skipping blank pieces drops the empty ends of the split and keeps an empty
                    // title from matching anything.
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        continue;
                    }
                    else if (text == link1_title)
                    {
                        button1.Content = text;
                        stackPanel.Children.Add(button1);
                       
                    }
                    else if (text == link2_title)
                    {
                        button2.Content= link2_title;
                        stackPanel.Children.Add(button2);
                       
                    }
                    else
                    {
                        stackPanel.Children.Add(new TextBlock { Text = text });
                    }
                }
                button2.Click += Button2_Click;
                button1.Click += Button1_Click;


            }
            catch 
            {
                stackPanel.Children.Add(new TextBlock { Text = _text });
            }
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://cdn.docs.example/company/en/TC.html";
            // For these four language codes, "en" in the address is replaced with the current
            // code. Every other language keeps the English page.
            if (MultiLanguageManage.CurrentLanCode == "ar" || MultiLanguageManage.CurrentLanCode == "fr" ||
                MultiLanguageManage.CurrentLanCode == "hi" || MultiLanguageManage.CurrentLanCode == "ru")
            {
                
                url = url.Replace("en", MultiLanguageManage.CurrentLanCode);
            }

            System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true, // 使用外壳来启动 URL
            });
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://cdn.docs.example/company/en/policy.html";
            if(MultiLanguageManage.CurrentLanCode=="ar"||MultiLanguageManage.CurrentLanCode=="fr"||
                MultiLanguageManage.CurrentLanCode=="hi"||MultiLanguageManage.CurrentLanCode=="ru")
            {
                url = url.Replace("en", MultiLanguageManage.CurrentLanCode);
            }

            Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true, // 使用外壳来启动 URL
            });
        }

        string GetPolicyText(string text,string start,string end)
        {
            // Lookbehind and lookahead keep the markers out of the match, and the lazy quantifier
            // stops at the first end marker, so "x{%u1Terms%u1}" yields "Terms". No match gives an
            // empty string.
            string pattern = "(?<=(" + start + "))[.\\s\\S]*?(?=(" + end + "))";/*匹配模式*/

            Regex regex = new Regex(pattern, RegexOptions.Singleline | RegexOptions.Multiline); 
            return regex.Match(text).Value;
        }

        string GetPolicyTextWithMarkers(string text, string start, string end)
        {
            // Unlike GetPolicyText, this keeps both markers. For "a{%u1T%u1}b" the start is at 1
            // and the end marker at 6, so the length 6 - 1 + 4 = 9 gives "{%u1T%u1}". Either
            // marker being absent returns an empty string.
            int index1 = text.IndexOf(start);
            if (index1 < 0)
                return "";
            int index2 = text.IndexOf(end, index1);
            if (index1 < 0 || index2 < 0)
                return "";
            return text.Substring(index1, index2 - index1+end.Length);
        }
    }
}
