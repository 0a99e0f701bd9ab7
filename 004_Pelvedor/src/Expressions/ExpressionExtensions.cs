using System;
using System.Globalization;

namespace Pelvedor.Expressions
{
    /// <summary>
    /// Evaluating and binding expressions of a layout template. The context is the data item, or
    /// the template's binding context, which stands for the item the template is bound to. A
    /// missing (null) expression gives null.
    /// </summary>
    static class ExpressionExtensions
    {
        static object DataOf(object context)
        {
            var binding = context as LayoutBindingContext;
            return binding != null ? binding.Data : context;
        }

        public static object Execute(this IExpression expression, object context)
        {
            return expression == null ? null : expression.Evaluate(DataOf(context));
        }

        /// <summary>
        /// The value converted to T; a value that does not convert (e.g. "" for an int) gives
        /// default(T).
        /// </summary>
        public static T Execute<T>(this IExpression expression, object context)
        {
            return Convert<T>(expression.Execute(context));
        }

        /// <summary>
        /// The value used as a format for the argument, e.g. "Total: {0}" with "12" gives
        /// "Total: 12"; an empty value gives the argument itself.
        /// </summary>
        public static T Execute<T>(this IExpression expression, object context, object argument)
        {
            var format = expression.Execute(context) as string;
            object result = string.IsNullOrEmpty(format) ? argument : string.Format(CultureInfo.CurrentCulture, format, argument);
            return Convert<T>(result);
        }

        /// <summary>
        /// Applies the value now when the context is a data item, and on every DataBind of the
        /// template when it is a template's binding context (now too when the template is already
        /// bound).
        /// </summary>
        public static void Bind(this IExpression expression, object context, Action<object> apply)
        {
            if (expression == null || apply == null)
                return;
            var binding = context as LayoutBindingContext;
            if (binding == null)
            {
                apply(expression.Evaluate(context));
                return;
            }
            binding.Template.RegisterBinding(new ExpressionBinding(expression, apply));
            if (binding.Data != null)
                apply(expression.Evaluate(binding.Data));
        }

        static T Convert<T>(object value)
        {
            if (value is T)
                return (T)value;
            if (value == null)
                return default(T);
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type == typeof(string))
                    return (T)(object)System.Convert.ToString(value, CultureInfo.CurrentCulture);
                return (T)System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return default(T);
            }
            catch (InvalidCastException)
            {
                return default(T);
            }
            catch (OverflowException)
            {
                return default(T);
            }
        }
    }
}
