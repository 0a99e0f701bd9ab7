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
