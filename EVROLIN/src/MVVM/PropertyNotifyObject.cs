/*
 * Keeps property values in a dictionary keyed by property name, so subclasses can expose
 * properties without backing fields. Reading an unknown name stores and returns default(T).
 * Writing raises PropertyChanged through the base class only when the value actually differs.
 * Dispose and the finalizer both empty the store.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace EVROLIN.MVVM
{
    class PropertyNotifyObject : NotifyPropertyBase, IDisposable
    {
        private Dictionary<object, object> _ValueDictionary = new Dictionary<object, object>();//值容器

        public T GetPropertyValue<T>(string propertyName)
        {
            // A null or empty name throws ArgumentException before the dictionary is touched.
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("invalid " + propertyName);
            object retval;
            if (!_ValueDictionary.TryGetValue(propertyName, out retval))
            {
                retval = default(T);
                _ValueDictionary.Add(propertyName, retval);
            }
            // The cast throws if a value of another type is stored under the same name, e.g. an
            // int 5 read back as string.
            return (T)retval;
        }


        /// <summary>
        /// Compares values with object.Equals, so setting 5 twice raises PropertyChanged once.
        /// </summary>
        public void SetPropertyValue<T>(string propertyName, T value)
        {
            if (!_ValueDictionary.ContainsKey(propertyName) || !Equals(_ValueDictionary[propertyName], value))
            {
                _ValueDictionary[propertyName] = value;
                OnPropertyChanged(propertyName);
            }
        }

        public void Dispose()
        {
            DoDispose();
        }

        ~PropertyNotifyObject()
        {
            DoDispose();
        }

        private void DoDispose()
        {
            if (_ValueDictionary != null)
                _ValueDictionary.Clear();
        }
    }
}
