namespace Pelvedor
{
	/// <summary>
	/// The sources an item's rows come from: the CMS, Facebook or Last.fm.
	/// </summary>
	static class CMSResourceIdentifiers
	{
		internal static readonly ResourcePair CmsAppItemSourcePair = new ResourcePair("cms", 0);
		internal static readonly ResourcePair FacebookAppItemSourcePair = new ResourcePair("facebook", 1);
		internal static readonly ResourcePair LastFMAppItemSourcePair = new ResourcePair("lastfm", 2);
	}
}
