/*
 * Defines a named script symbol that holds a value.
 */
namespace Pelvedor.Scripting.Internals
{
	public class VariableSymbol : Symbol
	{
		public VariableSymbol(string name)
			: base(name)
		{
		}

		public VariableSymbol(string name, object value)
			: base(name)
		{
			Value = value;
		}

		/// <summary>
		/// Virtual so subclasses can step in when a script reads or writes the value.
		/// </summary>
		public virtual object Value { get; set; }
	}
}
