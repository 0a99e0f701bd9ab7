using System;

namespace Pelvedor.IoC
{
	/// <summary>
	/// Names used in the container's messages. A name converts to the type it names; Null names none.
	/// </summary>
	internal sealed class TypeNames
	{
		internal static readonly TypeNames Null = new TypeNames("null");

		internal static readonly TypeNames ServiceType = new TypeNames("serviceType");

		private readonly string _name;

		private TypeNames(string name)
		{
			_name = name;
		}

		public override string ToString()
		{
			return _name;
		}

		public static explicit operator Type(TypeNames typeName)
		{
			return typeName == null || typeName == Null ? null : Type.GetType(typeName._name, false);
		}
	}
}
