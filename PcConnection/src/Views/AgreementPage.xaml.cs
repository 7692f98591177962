/*
 * Shows the privacy agreement page with a localized title and main text. Its button saves consent
 * through StartupManager and then notifies the navigation frame that the agreement step is done.
 */
using System.Windows;
using System.Windows.Controls;

using PcConnection.Common;
using PcConnection.ViewModels;

namespace PcConnection.Views
{
    /// <summary>
    /// AgreementPage.xaml 的交互逻辑
    /// </summary>
    public partial class AgreementPage : UserControl, INavigation
    {
        public static bool IsAgreeing { get; set; }
        public AgreementPage()
        {
            InitializeComponent();
            GuidingPageTitleText = MultiLanguageManage.GetString("GuidingPageTitleText", "Velteren PC Connection");
            GuidingPageMainText = MultiLanguageManage.GetString("GuidingPageMainText", "PC Connection");
        }

        public string GuidingPageTitleText { get; set; }
        public string GuidingPageMainText { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Consent is saved before PrivacyAgreementComplete fires; the ?. skips the call when
            // no handler is set.
            StartupManager.SetPrivacyAgreement(true);
            DIService.GetService<INavigationFrame>().PrivacyAgreementComplete?.Invoke();
        }
    }
}
