namespace Pelvedor.Scripting.Internals
{
	public class VariableSymbol : Symbol
	{
		/// <summary>
		/// Holds any value; null is allowed.
		/// </summary>
		public virtual object Value { get; set; }
	}
}
