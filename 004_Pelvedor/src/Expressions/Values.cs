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

        /// <summary>
        /// Blanks and quotes around an argument of a command are not part of its value.
        /// </summary>
        static char[] stripValue = { ' ', '\t', '"' };

        public delegate object ControlResolver(string name);

        /// <summary>
        /// The expression a text stands for: a text with the "AM:" prefix is a command (or a
        /// formatting such as AM:FormatSpeed([value],[KmPerHour])) run against the app's command
        /// handler; any other text is its value as given, no text the empty expression.
        /// </summary>
        public static IExpression ParseToExpression(string value)
        {
            if (string.IsNullOrEmpty(value))
                return EmptyExpression;
            if (!value.TrimStart().StartsWith(CommandSignature, System.StringComparison.OrdinalIgnoreCase))
                return new StaticValue(value);

            var command = value.TrimStart().Substring(CommandSignature.Length).Trim();
            var formatter = ParseFormatter(command);
            if (formatter != null)
                return formatter;
            return CommandHandler.Command.Parse(IoC.ServiceLocator.Get<CommandHandler>(), command);
        }

        /// <summary>
        /// An argument of a command: a nested "AM:" command, a template when it holds {tags}, else
        /// its text.
        /// </summary>
        internal static IExpression ParseArgument(string argument)
        {
            argument = argument.Trim(stripValue);
            if (argument.StartsWith(CommandSignature, System.StringComparison.OrdinalIgnoreCase))
                return ParseToExpression(argument);
            if (argument.IndexOf('{') >= 0 && argument.IndexOf('}') > argument.IndexOf('{'))
                return new TextTemplate(argument);
            return new StaticValue(argument);
        }
    }

    class StaticValue : IExpression
    {
        public object Value { get; set; }

        public StaticValue(object value)
        {
            Value = value;
        }

        public object Evaluate(object context)
        {
            return Value;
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

        /// <summary>
        /// The text in the user's language; without a translation the default value, else the text
        /// as given.
        /// </summary>
        public object Evaluate(object context)
        {
            var translated = string.IsNullOrEmpty(val) ? val : NSBundle.MainBundle.LocalizedString(val, null);
            if ((string.IsNullOrEmpty(translated) || translated == val) && DefaultValue != null)
                return DefaultValue.Evaluate(context);
            return translated;
        }
    }
}
