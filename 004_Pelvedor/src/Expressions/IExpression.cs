namespace Pelvedor.Expressions
{
    /// <summary>
    /// A part of a script or template that yields a value: a static value, a translation, a
    /// formatted value, a command or a text template.
    /// </summary>
    interface IExpression
    {
    }
}
