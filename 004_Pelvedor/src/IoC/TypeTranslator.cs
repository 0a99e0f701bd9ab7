using System;

namespace Pelvedor.IoC
{
	internal static class TypeTranslator
	{
		/// <summary>
		/// The name Json.NET writes for a type in "$type": full name and assembly name, without
		/// version, culture or key. Null for no type.
		/// </summary>
		internal static string GetJsonTypeName(Type type)
		{
			if (type == null)
				return null;

			return type.FullName + ", " + type.Assembly.GetName().Name;
		}
	}
}
