using System;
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
		private readonly BindingFlags bindingFlags;
		private readonly SignatureType signatureType;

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
		}
	}
}
