/*
 * A settings detail screen, the base class for settings rows and a titled group of rows.
 * SharedView holds a row's template, layout, bind callback and clean-up action. Assigning Layout
 * binds at once through DoBindLayout, so OnBindLayout has to be set before it.
 */
using System;
using System.Runtime.CompilerServices;
using Pelvedor.Widgets;

namespace Pelvedor
{
    class SettingsDetailTemplateViewController : WidgetBase
    {
		private DWFrameLayout lin;

		public SettingsDetailTemplateViewController()
		{

		}

		public SharedView ContentView
		{
			get;
		}

		internal override void CleanUp()
		{
			base.CleanUp();
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.BackgroundColor = UIKit.UIColor.White;

			// The starting height of 10 is a placeholder; OnSizeChanged supplies the real
			// height.
			lin = new DWFrameLayout(new CoreGraphics.CGRect(0, 0, SystemInfo.ScreenWidth, 10));
			lin.AttachedViewController = this;
			View.AddSubview(lin);

			// Each size change of the frame layout sets the screen's height to match.
			lin.OnSizeChanged += (obj) =>
			{
				View.Frame = new CoreGraphics.CGRect(View.Frame.X, View.Frame.Y, View.Frame.Width, obj.Height);
			};
		}
    }


	class SharedView
	{
		protected string Template;
		protected LayoutTemplate layout;
		protected Action<LayoutTemplate> onBindLayout;
		Action cleanUp;

		public LayoutTemplate Layout
		{
			set
			{
				layout = value;

				DoBindLayout();
			}
		}

		public Action<LayoutTemplate> OnBindLayout
		{
			set
			{
				onBindLayout = value;
			}
		}

		public Action CleanUp
		{
			// Never null: an unset action reads as an empty delegate, so callers may invoke it
			// directly.
			get { return cleanUp ?? delegate { }; }
			set
			{
				cleanUp = value;
			}
		}

		protected SharedView()
        {

		}

		public SharedView(string template)
		{
			this.Template = template;
		}

	    protected virtual void DoBindLayout()
		{
			if (onBindLayout != null)
				onBindLayout(layout);
		}

		/// <summary>
		/// The value of the row's layout field (e.g. "name", "value"); null when it has none.
		/// </summary>
		internal string GetField(string name)
		{
			// SettingsBuilder uses this to drop rows whose "value" is empty.
			string value = null;
			if (layout != null && layout.DefaultFieldValues != null)
				layout.DefaultFieldValues.TryGetValue(name, out value);
			return value;
		}
	}

	/// <summary>
	/// A titled group of settings rows.
	/// </summary>
	class SettingsRows : System.Collections.Generic.List<SharedView>
	{
		internal SettingsRows(string title)
		{
			Title = title;
		}

		internal string Title { get; private set; }
	}
}
