using Pelvedor.Expressions;
using Pelvedor.Scripting;

namespace Pelvedor
{
    /// <summary>
    /// Helpers for the controls of layout templates.
    /// </summary>
    static class ControlHelper
    {
        /// <summary>
        /// The text an option shows: its text, else its value, else its key.
        /// </summary>
        public static string OptionText(PropertyBag option)
        {
            string text;
            if (option.TryGetValue("text", out text) || option.TryGetValue("value", out text) || option.TryGetValue("key", out text))
                return text;
            return null;
        }

        /// <summary>
        /// The text a lookup shows for the value: that of the option whose key (or value) is the
        /// value; null when no option has it.
        /// </summary>
        public static IExpression LookupDisplayText(LayoutDefinition cell, string value, LookupProxy proxy)
        {
            var options = proxy.Options ?? cell.Options;
            if (options == null)
                return null;
            foreach (var option in options)
            {
                string key;
                if (!option.TryGetValue("key", out key) && !option.TryGetValue("value", out key))
                    continue;
                if (key == value)
                    return new StaticValue(OptionText(option));
            }
            return null;
        }
    }
}
