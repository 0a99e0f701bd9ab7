namespace Pelvedor
{
	/// <summary>
	/// A module's menu screen: it gets no back button.
	/// </summary>
	internal abstract class MenuViewController : ModuleViewController
	{
	}
}
