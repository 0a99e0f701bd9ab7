using System;
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;

namespace Pelvedor.Services
{
    /// <summary>
    /// Alerts, modal views and cached table row heights.
    /// </summary>
    internal interface IUIService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseAllAlertMessages();

        /// <summary>
        /// A new screen of the widget whose files lie in the folder.
        /// </summary>
        T CreateWidgetController<T>(string folder) where T : WidgetBase, new();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DismissModalView(object controllerInstance);

        /// <summary>
        /// Like DismissModalView, but runs the callback afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DismissModalViewWithCallback(object controllerInstance, Action callback);

        /// <summary>
        /// By default onButtonClickHandler is null. Its int argument identifies the pressed entry
        /// in the buttons array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowAlertMessage(string title, string message, string[] buttons, Action<int> onButtonClickHandler = null);

        /// <summary>
        /// An alert with two buttons, each with its handler (called with its index: 0, 1).
        /// </summary>
        void Alert(string title, string message, string first, Action<int> firstHandler, string second, Action<int> secondHandler);

        /// <summary>
        /// An alert with the message and an OK button.
        /// </summary>
        void Alert(string title, string message);

        /// <summary>
        /// Stacks the views at the top of the view as the layouter's padding and height ask.
        /// </summary>
        void LayoutViewGroup(ApplicationFontSize fontSize, UIKit.UIView view, UIKit.UIViewController controller, UIKit.UIView[] views, UIViewLayouter layouter);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowModalView(ApplicationItem applicationItem);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowModalView(object controllerInstance);

        /// <summary>
        /// Row heights are keyed by item and index path. GetHeightForRow reads back what was stored
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddHeightForRow(object item, NSIndexPath path, nfloat height);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        nfloat GetHeightForRow(object item, NSIndexPath path);
    }
}
