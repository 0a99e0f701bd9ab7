using System.Collections.Generic;
using System.Reflection;
using Foundation;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	/// <summary>
	/// Reflection is slow. Once you have a type all of its reflection properties can be cached up front
	/// after that you can just search a mapping and use the PropertyInfo that you need without using GetXXX all
	/// over again
	/// </summary>
	internal sealed class TypeRepository
	{
		/// <summary>
		/// Shared static empty lists, so every instance sees the same two objects; anything that
		/// adds to them changes them for all callers.
		/// </summary>
		private static readonly List<MethodInfo> emptyMethodList = new List<MethodInfo>();
		private static readonly List<PropertyInfo> emptyPropertyList = new List<PropertyInfo>();

	    /// <summary>
		/// Register all the types in a single assembly
		/// </summary>
		/// <param name="assembly">The assembly to register</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RegisterAssemblyTypes(Assembly assembly)
		{
		}

		/// <summary>
		/// A repository with the types of the assembly registered.
		/// </summary>
		internal TypeRepository(Assembly assembly) : this()
		{
			RegisterAssemblyTypes(assembly);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TypeRepository()
		{
			// All four caches are keyed by TypeSignature through TypeSignature.Comparer, so a
			// lookup matches by that comparer rather than by object reference.
			propertyMapping = new Dictionary<TypeSignature, ReadOnlyCollection<PropertyInfo>>(TypeSignature.Comparer);
			fieldMapping = new Dictionary<TypeSignature, ReadOnlyCollection<FieldInfo>>(TypeSignature.Comparer);
			constructorMapping = new Dictionary<TypeSignature, ReadOnlyCollection<ConstructorInfo>>(TypeSignature.Comparer);
			methodMapping = new Dictionary<TypeSignature, ReadOnlyCollection<MethodInfo>>(TypeSignature.Comparer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RegisterTypes()
		{
		}

		/// <summary>
		/// One cache per member kind. Values are ReadOnlyCollection wrappers, so callers cannot add
		/// to or remove from a cached list through them.
		/// </summary>
		private Dictionary<TypeSignature, ReadOnlyCollection<PropertyInfo>> propertyMapping;
		private Dictionary<TypeSignature, ReadOnlyCollection<FieldInfo>> fieldMapping;
		private Dictionary<TypeSignature, ReadOnlyCollection<ConstructorInfo>> constructorMapping;
		private Dictionary<TypeSignature, ReadOnlyCollection<MethodInfo>> methodMapping;
	}
}
