namespace Pelvedor.Expressions
{
    /// <summary>
    /// A part of a script or template that yields a value: a static value, a translation, a
    /// formatted value, a command or a text template.
    /// </summary>
    interface IExpression
    {
        /// <summary>
        /// The value in the context (the data object a template is bound to, or null).
        /// </summary>
        object Evaluate(object context);
    }
}
