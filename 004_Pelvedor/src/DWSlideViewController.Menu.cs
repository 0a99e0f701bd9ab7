namespace Pelvedor
{
	partial class DWSlideViewController : IMenuController
	{
	}
}
