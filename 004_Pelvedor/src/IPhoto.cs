namespace Pelvedor
{
	/// <summary>
	/// A photo that a photo source lists (see Photo and CmsListDataManager).
	/// </summary>
	interface IPhoto
	{
	}
}
