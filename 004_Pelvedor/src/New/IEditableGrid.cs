namespace Pelvedor.New
{
	/// <summary>
	/// A grid widget whose tiles the user edits in place.
	/// </summary>
	interface IEditableGrid
	{
	}
}
