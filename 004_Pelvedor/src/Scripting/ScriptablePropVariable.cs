/*
 * Defines a variable symbol for scriptable properties whose value goes straight through to the
 * base.
 */
namespace Pelvedor.Scripting
{
	internal class ScriptablePropVariable : Internals.VariableSymbol
	{
		public ScriptablePropVariable(string name)
			: base(name)
		{
		}

		public override object Value {
			get {
				return base.Value;
			}
			set {
				base.Value = value;
			}
		}
	}
}
