using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	/// <summary>
	/// Lookup key for TypeRepository, combining a type, a signature kind and the binding flags used
	/// to reflect over it.
	/// </summary>
	internal sealed class TypeSignature
	{
		private readonly Type type;
		private readonly BindingFlags bindingFlags;
		private readonly SignatureType signatureType;

		/// <summary>
		/// Compares signatures by type, signature kind and binding flags.
		/// </summary>
		internal static readonly IEqualityComparer<TypeSignature> Comparer = new SignatureComparer();

		/// <summary>
		/// Create invalid typesignature for the lookups
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private TypeSignature()
		{
			// Marks this instance as SignatureType.Invalid. Nothing else is set, so its flags stay
			// at the default value.
			signatureType = SignatureType.Invalid;
		}

		/// <summary>
		/// Create a new typesignature
		/// </summary>
		/// <param name="type">Type</param>
		/// <param name="signatureType">Signature type</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TypeSignature(Type type, SignatureType signatureType)
			: this(type, signatureType, BindingFlags.Public | BindingFlags.Instance)
		{
		}

		/// <summary>
		/// Create a new typesignature
		/// </summary>
		/// <param name="type">Type</param>
		/// <param name="signatureType">Signature type</param>
		/// <param name="bindingFlags">Type properties binding flags</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TypeSignature(Type type, SignatureType signatureType, BindingFlags bindingFlags)
		{
			this.type = type;
			this.signatureType = signatureType;
			this.bindingFlags = bindingFlags;
		}

		private sealed class SignatureComparer : IEqualityComparer<TypeSignature>
		{
			public bool Equals(TypeSignature x, TypeSignature y)
			{
				if (ReferenceEquals(x, y))
					return true;
				if (x == null || y == null)
					return false;
				return x.type == y.type && x.signatureType == y.signatureType && x.bindingFlags == y.bindingFlags;
			}

			public int GetHashCode(TypeSignature obj)
			{
				if (obj == null)
					return 0;
				return ((obj.type == null ? 0 : obj.type.GetHashCode()) * 397 ^ (int)obj.signatureType) * 397 ^ (int)obj.bindingFlags;
			}
		}
	}
}
