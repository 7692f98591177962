/*
 * Navigation contracts: a settable DataContext for pages and a hook receiving a navigation
 * parameter.
 */
using PcConnection.Views;

namespace PcConnection.ViewModels
{
    public interface INavigationParameter
    {
        void SetParameter(object parameter);
    }
    
    public interface INavigation
    {
        object DataContext { get; set; }
    }
}
