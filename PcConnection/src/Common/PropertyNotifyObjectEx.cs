/*
 * Extension methods let callers read or write a PropertyNotifyObject property by lambda instead of
 * a name string. The lambda's member name becomes the dictionary key, so these share entries with
 * the property's own getter and setter.
 */
using System;
using System.Linq.Expressions;

namespace PcConnection.Common
{
    /// <summary>
    /// 属性扩展
    /// </summary>
    public static class PropertyNotifyObjectEx
    {

        /// <summary>
        /// 获取普通属性的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="t"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static U GetValue<T, U>(this T t, Expression<Func<T, U>> exp) where T : PropertyNotifyObject
        {
            string propertyName = GetPropertyName<T, U>(exp);
            return t.GetPropertyValue<U>(propertyName);
        }

        /// <summary>
        /// 设置普通属性的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="U"></typeparam>
        /// <param name="t"></param>
        /// <param name="exp"></param>
        /// <param name="value"></param>
        public static void SetValue<T, U>(this T t, Expression<Func<T, U>> exp, U value) where T : PropertyNotifyObject
        {
            string propertyName = GetPropertyName<T, U>(exp);
            t.SetPropertyValue<U>(propertyName, value);
        }

        public static string GetPropertyName<T, U>(Expression<Func<T, U>> exp)
        {
            string propertyName = "";

            if (exp.Body is MemberExpression)
            {
                propertyName = (exp.Body as MemberExpression).Member.Name;
            }
            else if (exp.Body is UnaryExpression)
            {
                // A UnaryExpression appears when a conversion wraps the member, and its operand
                // holds that member. For example, x => x.Count typed as Func<T, object> boxes the
                // int.
                propertyName = (((exp.Body as UnaryExpression).Operand) as MemberExpression).Member.Name;
            }
            // Any other body yields "". GetPropertyValue rejects that with ArgumentException,
            // while SetPropertyValue stores the value under the "" key.
            return propertyName;
        }
    }
}
