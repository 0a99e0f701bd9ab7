using System;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Makes the classes of the program by the id their PelvedorID gives.
	/// </summary>
	static class ReflectionHelper
	{
		/// <summary>
		/// A new instance of the class whose PelvedorID is the id (or names it); fails when none is.
		/// </summary>
		internal static object CreateProvider(string id)
		{
			var type = typeof(ReflectionHelper).Assembly.GetTypes().FirstOrDefault(t =>
				t.GetCustomAttributes(typeof(PelvedorIDAttribute), false).Cast<PelvedorIDAttribute>()
				.Any(a => string.Equals(a.ID.ToString(), id, StringComparison.OrdinalIgnoreCase) || a.Name == id));
			if (type == null)
				throw new ArgumentException("No provider " + id);
			return Activator.CreateInstance(type, true);
		}
	}
}
