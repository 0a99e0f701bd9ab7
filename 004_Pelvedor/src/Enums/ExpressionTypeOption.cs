namespace Pelvedor.Enums
{
	/// <summary>
	/// How a data expression is read.
	/// </summary>
	internal enum ExpressionTypeOption
	{
		Default = 0,
	}
}
