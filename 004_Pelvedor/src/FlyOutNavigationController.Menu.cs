namespace Pelvedor
{
    internal partial class FlyOutNavigationController : IMenuController
    {
    }
}
