// Stand-in of the iOS SDK: the attributes of binding definitions and generated bindings.
using System;

namespace ObjCRuntime
{
	public enum ArgumentSemantic
	{
		None = -1,
		Assign = 0,
		Copy = 1,
		Retain = 2,
		Weak = 3,
		Strong = Retain,
		UnsafeUnretained = Assign,
	}

	[Flags]
	public enum BindingImplOptions
	{
		GeneratedCode = 1,
		Optimizable = 2,
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class BindingImplAttribute : Attribute
	{
		public BindingImplAttribute (BindingImplOptions options) { Options = options; }
		public BindingImplOptions Options { get; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class NullAllowedAttribute : Attribute
	{
	}
}
