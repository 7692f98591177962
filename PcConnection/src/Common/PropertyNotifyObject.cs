/*
 * Stores view-model property values in a dictionary keyed by property name and raises
 * PropertyChanged through NotifyPropertyBase only when a stored value changes. Property accessors
 * call the protected GetValue and SetValue, which take the caller's member name as the key, so a
 * property needs no backing field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PcConnection.Common
{
    public class PropertyNotifyObject : NotifyPropertyBase
    {
        private Dictionary<object, object> _ValueDictionary = new Dictionary<object, object>();

        public T GetPropertyValue<T>(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("invalid " + propertyName);
            }
            // The first read of an unknown name stores and returns default(T), e.g. false for bool
            // or null for a string.
            if (!_ValueDictionary.TryGetValue(propertyName, out object value))
            {
                value = default(T);
                _ValueDictionary.Add(propertyName, value);
            }

            // Every access to one name must use the same T; a value stored as int and read as long
            // throws InvalidCastException.
            return (T)value;
        }

        public void SetPropertyValue<T>(string propertyName, T value)
        {
            // Comparison uses object.Equals, so assigning an equal value raises nothing. A
            // property first read as false and then set to false raises no event.
            if (_ValueDictionary.ContainsKey(propertyName) == false || !Equals(_ValueDictionary[propertyName], value))
            {
                _ValueDictionary[propertyName] = value;
                OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// The calling property's name is the key, e.g. HasDevice's getter reads "HasDevice".
        /// </summary>
        protected T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            return GetPropertyValue<T>(propertyName);
        }

        protected void SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            SetPropertyValue(propertyName, value);
        }

        ~PropertyNotifyObject()
        {
            ClearProperty();
        }

        protected void ClearProperty()
        {
            if (_ValueDictionary != null)
            {
                _ValueDictionary.Clear();
            }
        }
    }
    /// <summary>
    /// INotifyPropertyChanged实现基类
    /// </summary>
    public class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void OnPropertyChanged<T>(Expression<Func<T>> expression)
        {
            if (PropertyChanged != null)
            {
                // The body must be a plain member access such as () => Name; any other body makes
                // the cast yield null and throws NullReferenceException.
                var propertyName = (expression.Body as MemberExpression).Member.Name;
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
