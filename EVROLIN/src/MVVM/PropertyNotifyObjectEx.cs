/*
 * Extension methods that take a lambda like x => x.Name, turn it into the property name string,
 * and pass that name to PropertyNotifyObject's name-based getter and setter. Callers name
 * properties with checked expressions instead of string literals.
 */
using System;
using System.Linq.Expressions;

namespace EVROLIN.MVVM
{
    static class PropertyNotifyObjectEx
    {
        public static U GetValue<T, U>(this T t, Expression<Func<T, U>> exp) where T : PropertyNotifyObject
        {
            string PN = GetPropertyName(exp);
            return t.GetPropertyValue<U>(PN);
        }

        public static void SetValue<T, U>(this T t, Expression<Func<T, U>> exp, U value) where T : PropertyNotifyObject
        {
            string PN = GetPropertyName(exp);
            t.SetPropertyValue(PN, value);
        }

        public static string GetPropertyName<T, U>(Expression<Func<T, U>> exp)
        {
            //这里考虑了 同人不同命的 x.id 和 x=>(object)x.id, 不过没考虑其他命的
            string PN = "";
            if (exp.Body is MemberExpression)
                PN = ((exp.Body as MemberExpression).Member.Name);
            else if (exp.Body is UnaryExpression)
                PN = ((((exp.Body as UnaryExpression).Operand as MemberExpression).Member.Name));
            // Any other body shape, such as a method call, leaves the name empty, and
            // GetPropertyValue rejects an empty name with ArgumentException.
            return PN;
        }
    }
}
