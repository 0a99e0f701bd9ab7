/*
 * A SOAP extension plus the attribute that attaches it to web methods. The attribute's
 * ExtensionType names SoapEncryption, so the SOAP runtime creates that extension for each marked
 * method and hands it every message stage through ProcessMessage. Both GetInitializer overloads
 * return null, and Initialize receives that value. ProcessMessage, Initialize and the encrypt,
 * decrypt and copy helpers have empty bodies, so messages pass through unchanged.
 */
using System.IO;
using System;

using foun = Foundation;
using System.Web.Services.Protocols;
using System.Runtime.CompilerServices;

[foun.Preserve (AllMembers = true)]
class SoapEncryption : SoapExtension
{
	Stream _transportStream;
	MemoryStream _accessStream;
	string url;
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Initialize (object initializer) { }
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public SoapEncryption () { }
	
	public override object GetInitializer (Type serviceType) { return null; }

	public override object GetInitializer (LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute) { return null; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessMessage (SoapMessage message) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	void Encrypt(SoapMessage message) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	void Decrypt(SoapMessage message) { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void Copy (Stream input, Stream output) { }
}

[AttributeUsage(AttributeTargets.All)]
class SoapEncryptionAttribute : SoapExtensionAttribute
{
	string key;
	int priority;
	public string AlternateUrl {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public SoapEncryptionAttribute() { }
	[MethodImpl(MethodImplOptions.NoInlining)]
	public SoapEncryptionAttribute(string url) { }
	/// <summary>
	/// The SOAP runtime reads this to know which SoapExtension class to create for a method
	/// carrying the attribute.
	/// </summary>
	public override Type ExtensionType { get { return typeof(SoapEncryption); } }
	/// <summary>
	/// Orders this extension against others on the same method; stored in priority, it stays 0
	/// unless set.
	/// </summary>
	public override int Priority { get { return priority; } [MethodImpl(MethodImplOptions.NoInlining)] set { priority = value; } }
}
