using PcConnection.Views;
using System;

namespace PcConnection.ViewModels
{
    /// <summary>
    /// 主界面Frame导航
    /// </summary>
    public interface INavigationFrame
    {
        /// <summary>
        /// T must implement INavigation; the parameter is optional and defaults to null.
        /// </summary>
        void Navigation<T>(object parameter = null) where T : INavigation;
        /// <summary>
        /// 当前页面类型
        /// </summary>
        INavigation Content { get; }

        /// <summary>
        /// 隐私协议结束
        /// </summary>
        Action PrivacyAgreementComplete { get; set; }
    }
}
