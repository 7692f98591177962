/*
 * Implements INotifyPropertyChanged with two ways to raise it. One takes the property name as a
 * string. The other reads the name from a lambda such as () => Name, whose body must be a plain
 * member access or the cast throws.
 */
using System.ComponentModel;
using System.Linq.Expressions;

namespace EVROLIN.MVVM
{
    class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void OnPropertyChanged<T>(Expression<System.Func<T>> expression)
        {
            if (PropertyChanged != null)
            {
                string propertyName = ((MemberExpression)expression.Body).Member.Name;
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
