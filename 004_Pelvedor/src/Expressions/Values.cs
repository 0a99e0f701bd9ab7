using Pelvedor.Scripting;
using Foundation;

namespace Pelvedor.Expressions
{
    static partial class Parser
    {
        /// <summary>
        /// Shared instance whose value is null. Because Value has a public setter, writing to it
        /// changes every user of this instance.
        /// </summary>
        static readonly IExpression EmptyExpression = new StaticValue(null);
        /// <summary>
        /// Prefix that marks command strings.
        /// </summary>
        public const string CommandSignature = "AM:";

        static char[] stripValue;

        public delegate object ControlResolver(string name);

        /// <summary>
        /// The expression a text stands for: its value as given, or the empty expression for no text.
        /// </summary>
        public static IExpression ParseToExpression(string value)
        {
            return string.IsNullOrEmpty(value) ? EmptyExpression : new StaticValue(value);
        }
    }

    class StaticValue : IExpression
    {
        public object Value { get; set; }

        public StaticValue(object value)
        {
            Value = value;
        }
    }

    class TranslateValue : IExpression
    {
        private string val;

        public IExpression DefaultValue { get; set; }

        public TranslateValue(string translation)
        {
            val = translation;
        }
    }
}
