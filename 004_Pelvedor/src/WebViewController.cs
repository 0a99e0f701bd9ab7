using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// A screen showing web pages: each route names the view shown for it; the route "/" is the
    /// page shown first.
    /// </summary>
    class WebViewController : UIViewController
    {
        readonly Dictionary<string, UIView> routes = new Dictionary<string, UIView>();

        /// <summary>
        /// The link the screen was opened for.
        /// </summary>
        public string BaseUrl { get; set; }

        public void Route(string path, UIView view)
        {
            routes[path] = view;
            if (path == "/" && IsViewLoaded)
                Show(view);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            UIView start;
            if (routes.TryGetValue("/", out start))
                Show(start);
        }

        void Show(UIView view)
        {
            view.Frame = View.Bounds;
            view.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
            View.AddSubview(view);
        }
    }
}
