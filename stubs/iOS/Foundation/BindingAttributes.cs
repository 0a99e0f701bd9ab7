// Stand-in of the iOS SDK: the registration and binding-definition attributes.
using System;
using ObjCRuntime;

namespace Foundation
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute () { }
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }
		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Interface)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute () { }
		public ExportAttribute (string selector) { Selector = selector; }
		public ExportAttribute (string selector, ArgumentSemantic semantic) { Selector = selector; ArgumentSemantic = semantic; }
		public string Selector { get; set; }
		public ArgumentSemantic ArgumentSemantic { get; set; }
	}

	[AttributeUsage (AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}

	[AttributeUsage (AttributeTargets.Interface | AttributeTargets.Class)]
	public sealed class BaseTypeAttribute : Attribute
	{
		public BaseTypeAttribute (Type baseType) { BaseType = baseType; }
		public Type BaseType { get; }
		public string Name { get; set; }
		public Type [] Events { get; set; }
		public string [] Delegates { get; set; }
	}

	[AttributeUsage (AttributeTargets.Interface | AttributeTargets.Class)]
	public sealed class ProtocolAttribute : Attribute
	{
		public string Name { get; set; }
	}

	[AttributeUsage (AttributeTargets.Interface | AttributeTargets.Class)]
	public sealed class ModelAttribute : Attribute
	{
	}
}
