using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pelvedor
{
	internal static class PelvedorForms
	{
		/// <summary>
		/// The classes of the assembly that carry attributeType. Types that cannot be loaded are
		/// skipped.
		/// </summary>
		internal static IEnumerable<Type> RetrieveAttributedClasses(Assembly assembly, Type attributeType, bool inherit)
		{
			Type[] types;

			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}

			return types.Where(t => t.IsClass && t.IsDefined(attributeType, inherit));
		}
	}
}
