/*
 * Holds the current page and swaps it: each navigation disposes the old page's view model, creates
 * the new page through its parameterless constructor, raises a Content change so the bound host
 * shows it, and then hands the parameter to the view model if it implements INavigationParameter.
 * Any exception is logged and swallowed.
 */
using PcConnection.Views;
using SharedClass;
using System;
using System.ComponentModel;

namespace PcConnection.ViewModels
{
    public class NavigationFrame : INavigationFrame, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public INavigation Content { get; private set; }

        public Action PrivacyAgreementComplete { get; set; }

        private void DisposeContent()
        {
            if (Content?.DataContext is IDisposable viewModel)
                viewModel.Dispose();
        }
        public void Navigation<T>(object parameter) where T : INavigation
        {
            try
            {
                DisposeContent();
                Content = (INavigation)Activator.CreateInstance(typeof(T));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Content)));
                // This happens after the Content notification, so the page is already bound when
                // the parameter arrives.
                if (Content.DataContext is INavigationParameter npViewModel)
                {
                    npViewModel.SetParameter(parameter);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }
    }
}
