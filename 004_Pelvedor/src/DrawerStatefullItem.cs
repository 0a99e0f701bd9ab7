namespace Pelvedor
{
	/// <summary>
	/// Saved state of a drawer screen.
	/// </summary>
	internal class DrawerStatefullItem : StateFullItem
	{
	}
}
