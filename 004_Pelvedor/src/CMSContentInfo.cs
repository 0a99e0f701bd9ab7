namespace Pelvedor
{
	/// <summary>
	/// What the CMS keeps of a content item besides its fields: its tags.
	/// </summary>
	internal class CMSContentInfo
	{
		internal CMSContentInfo(string tags)
		{
			Tags = tags ?? string.Empty;
		}

		/// <summary>
		/// The tags, comma separated (e.g. "RedeemReward").
		/// </summary>
		internal string Tags { get; private set; }
	}
}
