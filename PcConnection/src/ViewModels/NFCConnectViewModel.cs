/*
 * NFC connect page view model: it takes no navigation parameter and, when disposed, runs the
 * CancelAnimation callback if one was set.
 */
using PcConnection.Common;
using SharedClass;
using System;

namespace PcConnection.ViewModels
{
    class NFCConnectViewModel : NavigationViewModel, INavigationParameter
    {
        public Action CancelAnimation { get; set; }

        public void SetParameter(object parameter)
        {
        }

        protected override void OnDispose()
        {
            CancelAnimation?.Invoke();
        }
    }
}
