using System;

namespace Pelvedor
{
	/// <summary>
	/// Casts a voting value to the asked type; null stays the type's default.
	/// </summary>
	static class VTCast
	{
		internal static T CastTo<T>(object value)
		{
			if (value == null)
				return default(T);
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}
}
