namespace Pelvedor.New
{
	/// <summary>
	/// The page of the application's contents: what is new opened from here is marked so.
	/// </summary>
	class ApplicationContentsViewController : WidgetBase
	{
	}
}
