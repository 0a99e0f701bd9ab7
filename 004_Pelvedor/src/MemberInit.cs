namespace Pelvedor
{
	/// <summary>
	/// An argument of a logic action: its name, kind and value.
	/// </summary>
	internal class MemberInit
	{
		public MemberInit(string name, ActionArgType type)
		{
			Name = name;
			Type = type;
		}

		internal string Name { get; }
		internal ActionArgType Type { get; }
		internal object Value { get; private set; }

		internal MemberInit WithValue(object value)
		{
			Value = value;
			return this;
		}
	}
}
