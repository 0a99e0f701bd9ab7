using System;
using System.Linq;

using Pelvedor.Services;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Makes the app's root content, the screen of its first page that is not modal, and the
    /// navigation container its child screens open in. Both are made once.
    /// </summary>
    internal class ViewControllerProviderService : IViewControllerProviderService
    {
        UIViewController root;
        UINavigationController children;

        public UIViewController GetOrDefaultBy(ViewControllerType type, Func<UIViewController> orDefault)
        {
            switch (type)
            {
                case ViewControllerType.Root:
                    if (root == null)
                    {
                        var app = ContextService.Context.GetApplicationOrNull();
                        var page = app?.Pages.OfType<PageItem>().FirstOrDefault(p => p.PageType != PageType.Modal);
                        object built;
                        if (page != null)
                        {
                            // The page's screen built at launch is the root; one is built only when none was.
                            root = LaunchHelper.Screen.TryGetValue(page.Name, out built) ? (UIViewController)built : new ScreenContainer(ViewFactory.CreateView(page, app)) { PageName = page.Name };
                            root.Title = page.Caption;
                        }
                    }
                    return root ?? orDefault();
                case ViewControllerType.Children:
                    return children ?? (children = new UINavigationController());
                default:
                    return orDefault();
            }
        }
    }
}
