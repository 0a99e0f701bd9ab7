namespace Microsoft.Xrm.Sdk.Metadata
{
	/// <summary>
	/// The kinds of a CMS field as the detail screens tell them apart: plain values, files and
	/// images, party lists and virtual fields (maps, charts, like bars). The CMS has File and Image,
	/// which the CRM SDK's own enum of this name lacks.
	/// </summary>
	enum AttributeTypeCode
	{
		String,
		Double,
		DateTime,
		File,
		Image,
		PartyList,
		Virtual
	}
}
