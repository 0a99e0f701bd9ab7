namespace Pelvedor
{
	/// <summary>
	/// The kind of members a TypeSignature looks up in TypeRepository.
	/// </summary>
	internal enum SignatureType
	{
		Invalid,
		Property,
		Field,
		Constructor,
		Method
	}
}
