using System;
using CoreGraphics;
using UIKit;
using Foundation;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Base for the views that take unlock input; subclasses build their subviews in Initialize and
	/// release them in CleanUp.
	/// </summary>
	internal abstract class LCUnlockControl : UIView
	{
		protected internal LCUnlockController unlockController;
		Pelvedor.DataModel.ContentLock contentLock;

		internal virtual bool Unlock(ArgumentStore arguments) { contentLock.Unlock(arguments); return !contentLock.IsLocked; }
		internal virtual void Initialize() {}
		internal virtual void CleanUp() {}

		public LCUnlockControl(CGRect frame)
			: base(frame)
		{}

		protected LCUnlockControl(IntPtr ptr) : base(ptr) {}

		protected LCUnlockControl() : base(UIScreen.MainScreen.Bounds) {}

		/// <summary>
		/// Setting the lock runs Initialize, so unlockController must already be set, as the object
		/// initializers in LCUnlockController do.
		/// </summary>
		internal Pelvedor.DataModel.ContentLock ContentLock
		{
			set
			{
				contentLock = value;
				Initialize();
			}
		}

		/// <summary>
		/// The locked item.
		/// </summary>
		protected internal ApplicationItem Item
		{
			get { return contentLock != null ? contentLock.ApplicationItem : null; }
		}

		/// <summary>
		/// The locked item's setting of the name as a T; the default when it has none.
		/// </summary>
		protected T GetWidgetAttribute<T>(string name, T defaultValue = default(T))
		{
			var value = Item != null ? Item[name] : null;
			return string.IsNullOrEmpty(value) ? defaultValue : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The page a user fills in to post the values that open the lock (sign-in, group request).
		/// </summary>
		protected internal string PostValuesPage { get; private set; }

		/// <summary>
		/// Stacks the host's views from (x, y) down, each as wide as the host less twice x, and
		/// keeps the page that posts the values.
		/// </summary>
		protected void CreatePostValuesSection(UIView host, nfloat x, nfloat y, string page)
		{
			PostValuesPage = page;
			foreach (var view in host.Subviews)
			{
				var size = view.SizeThatFits(new CGSize(host.Frame.Width - x * 2, 0));
				view.Frame = new CGRect(x, y, host.Frame.Width - x * 2, size.Height > 0 ? size.Height : 44);
				y += view.Frame.Height + 10;
			}
			// The section fades in once it is laid out.
			UIView.Animate(0.25, () => host.Alpha = 1);
		}

		/// <summary>
		/// The view the control's content goes in: the control itself.
		/// </summary>
		protected UIView containerView
		{
			get { return this; }
		}

		protected UIView View
		{
			get { return this; }
		}

		/// <summary>
		/// The locked item's layout ("TemplateLayout"), built and shown in the control; the awaiter
		/// gives it when it is ready.
		/// </summary>
		protected System.Runtime.CompilerServices.TaskAwaiter<LayoutTemplate> ResolveLayout(string layout)
		{
			var template = new LayoutTemplate().Build(layout ?? LayoutTemplate.EmptyDefinition);
			foreach (var proxy in template.Controls.Values)
			{
				var view = proxy.View as UIView;
				while (view != null && view.Superview != null)
					view = view.Superview;
				if (view != null && view != this)
				{
					AddSubview(view);
					break;
				}
			}
			return System.Threading.Tasks.Task.FromResult(template).GetAwaiter();
		}

		/// <summary>
		/// The locked item's web service, that checks what unlocks it.
		/// </summary>
		protected WebService WebService
		{
			get { return webService ?? (webService = new WebService(null, Item != null ? Item.Name : "lock") { ContentLock = contentLock }); }
		}

		WebService webService;

		/// <summary>
		/// Lays the control out again once its content changed.
		/// </summary>
		protected LCUnlockControl Layout
		{
			get { return this; }
		}

		internal void InvalidateLayout()
		{
			SetNeedsLayout();
		}

		/// <summary>
		/// Builds the control anew for the lock as it is now; an opened lock lets the unlock
		/// screen go.
		/// </summary>
		protected System.Threading.Tasks.Task ForceTemplateResolution()
		{
			if (contentLock != null && !contentLock.IsLocked && unlockController != null)
				unlockController.Unlock();
			return System.Threading.Tasks.Task.FromResult(true);
		}

		/// <summary>
		/// The title of the locked page, as its navigation bar shows it.
		/// </summary>
		protected string Title
		{
			get { return Item != null ? Item.Caption : null; }
		}

		protected UINavigationItem CustomNavigationBar
		{
			get { return unlockController != null ? unlockController.NavigationItem : new UINavigationItem(); }
		}

		/// <summary>
		/// Leaves the locked page, as a swipe back does.
		/// </summary>
		protected void OnSwipeBack(SwipeGestureRecognizer gesture)
		{
			if (unlockController != null && unlockController.NavigationController != null)
				unlockController.NavigationController.PopViewController(true);
		}

		/// <summary>
		/// Hides the keyboard of the control's fields.
		/// </summary>
		protected LCUnlockControl KeyboardHandling
		{
			get { return this; }
		}

		internal void HideKeyboardButton(bool animated)
		{
			EndEditing(true);
		}

		public LCUnlockControl(Pelvedor.DataModel.ContentLock instance)
			: base()
		{
			this.contentLock = instance;
		}

	}
}
