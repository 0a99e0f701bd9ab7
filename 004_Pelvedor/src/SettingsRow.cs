/*
 * Settings rows built on SharedView, where assigning Layout binds the row at once through
 * DoBindLayout. SettingsRow shows a name and a value, optionally with a right arrow. When a click
 * action is bound, the row highlights on press and runs the action on release or after a
 * half-second hold. SettingsRowBoolean swaps in a binding with confirm and deny icons that store
 * the choice in the shared property bag, and SettingsRowSwitch binds a name label and a switch
 * whose changes reach its callback. The detail subclasses change only when a click may run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Pelvedor.Controls;
using CoreAnimation;
using Foundation;
using UIKit;

namespace Pelvedor
{
    class SettingsRow : SharedView
    {
		string _Category;
		/// <summary>
		/// Set by BindClickEvent; while null the row wires no touches.
		/// </summary>
		Func<bool> Click;

		public string Category
		{
			set
			{
				this._Category = value;
			}
		}

		public SettingsRow(string template, string category = null)
			:base(template)
		{
			Category = category;
		}

		/// <summary>
		/// Values go under lowercase "name" and "value", the keys GetField reads. Assigning Layout
		/// here binds the row before BindClickEvent can run, so this first binding never wires
		/// touches.
		/// </summary>
		public SettingsRow(string name, string value, string category = null, bool hasArrow = false)
		{
			Category = category;
			if (!hasArrow)
			{
				Template = "<container height=\"50\" direction=\"vertical\" padding=\"10\"><label field=\"Name\" /><label touchable=\"false\" id=\"Value\" /></container>";
				Layout = new LayoutTemplate()
				{
					DefaultFieldValues = new Dictionary<string, string>()
					{
						{ "name", name },
						{ "value", value },
					}
				};
			}
			else
			{
				Template = "<container height=\"50\" direction=\"vertical\" padding=\"10\"><label field=\"Name\" /><label touchable=\"false\" textalignment=\"right\" id=\"Value\" /><image src=\"{DESIGNSTYLING_ICON:Arrow Right:icon_arrow_right}\" touchable=\"false\" gravity=\"right\" alignment=\"right\" height=\"12\" padding=\"10\" width=\"-\" /></container>";
				Layout = new LayoutTemplate()
				{
					DefaultFieldValues = new Dictionary<string, string>()
					{
						{ "name", name },
						{ "value", value },
					}
				};
				Click = null;
			}
		}

		public void BindClickEvent(Func<bool> action)
		{
			Click = action;
		}

		public virtual bool CanExecuteClick
		{
			// True only when a click action is bound and returns true; reading the property calls
			// that action.
			get { return Click != null && Click(); }
		}

		protected override void DoBindLayout()
		{
			bool isActiveEvent = false;
			UILinearLayout mainView = null;

			if (onBindLayout == null)
			{
				// The default binder keeps the created view in mainView, which the touch handlers
				// below use.
				onBindLayout = (layoutInstance) =>
				{
					mainView = new UILinearLayout(new PointF(0, 0), layoutInstance);

					layoutInstance.Update(layout, (o, a) => { });

					// Tag 0 marks a row that is not pressed; TouchDown sets 255.
					mainView.Tag = 0;
				};
			}

			if (Click != null)
			{
				// The flash sets the row to the theme's press colour, then animates the layer back
				// to white over 0.8 seconds.
				Action activeEventAction = (() =>
				{
					isActiveEvent = true;
					var animation = new CoreAnimation.CABasicAnimation();

					if(mainView != null)
					animation.SetFrom(mainView.BackgroundColor.CGColor);
					if(mainView != null)
					mainView.BackgroundColor = Theme.Current.SettingsRowPressColor.ToUIColor();

					animation.SetTo(UIColor.White.CGColor);
					animation.KeyPath = "backgroundColor";
					animation.Duration = 0.8f;
					if (mainView != null)
					{
						mainView.Layer.BackgroundColor = UIColor.White.CGColor;
						mainView.Layer.AddAnimation(animation, "backgroundColor");
					}
				});

				Action<bool> endBlock = ((bool inner2) =>
				{
					// Click runs only when CanExecuteClick, which itself calls Click in this
					// class, returns true.
					if (!this.CanExecuteClick)
						return;
					
					isActiveEvent = false;
					Click();
				});

				// Binding first creates mainView, so the handlers below have a view to attach to.
				onBindLayout(layout);

				// Detaches the same three handlers that are attached below.
				CleanUp = () =>
				{
					if (mainView != null)
					{
						mainView.TouchUpInsideEvent -= TouchUp;
						mainView.TouchDownEvent -= TouchDown;
						mainView.TouchCancelEvent -= TouchComplete;
					}
				};


				// The handlers attach about half a second after binding, on the main thread;
				// touches before then have no effect.
				Elbevik.Threading.Task.Run(() =>
				{
					System.Threading.Thread.Sleep(500);

					UIApplication.SharedApplication.InvokeOnMainThread(() =>
					{
						if (mainView != null)
						{
							mainView.TouchUpInsideEvent += TouchUp;

							mainView.TouchDownEvent += TouchDown;

							mainView.TouchCancelEvent += TouchComplete;
						}
					});
				});

				void TouchUp(object sender, EventArgs e)
				{
					// Only a press still in progress ends with the action; a hold that already
					// fired has cleared isActiveEvent.
					if (isActiveEvent)
					{
						UIApplication.SharedApplication.InvokeOnMainThread(() =>
						{
							isActiveEvent = false;
							endBlock(true);
						});
					}
				}

				// A missing click action stops the press before any highlight is shown.
				void TouchDown(object sender, EventArgs e)
				{
					if (Click == null)
						return;
					
					isActiveEvent = true;

					mainView.Tag = 255;
					activeEventAction();
					// Holding for half a second fires the action without a release: if
					// isActiveEvent is still set, the row flashes again and endBlock runs,
					// clearing the flag so the later release does nothing.
					Elbevik.Threading.Task.Run(() =>
					{
						System.Threading.Thread.Sleep(500);
						UIApplication.SharedApplication.InvokeOnMainThread(() =>
						{
							if (isActiveEvent)
							{
								activeEventAction();
								UIApplication.SharedApplication.InvokeOnMainThread(() =>
								{
									isActiveEvent = false;
									endBlock(false);
								});
							}
						});
					});
				}

				void TouchComplete(object sender, EventArgs e)
				{
					// A cancelled touch stops the flash, drops the press and leaves the view light
					// grey with a clear layer.
					mainView.Layer.RemoveAllAnimations();
					isActiveEvent = false;

					mainView.BackgroundColor = UIColor.FromName("LightGray");
					mainView.Layer.BackgroundColor = UIColor.Clear.CGColor;
				}
			}
			else
				onBindLayout(layout);
		}

		protected SettingsRow()
		{
		}
	}

	class SettingsRowWithDetail : SettingsRow
	{
		ApplicationItem DetailItem;

		/// <summary>
		/// Clickable once DetailItem is set, whatever Click returns.
		/// </summary>
		public override bool CanExecuteClick => DetailItem != null;
	}

	class SettingsRowWithDetailTemplate : SettingsRow
	{
		SharedView detailView;
		string detailCaption;

		Action<LayoutTemplate> bindDetailLayout;

		public Action<LayoutTemplate> BindDetailLayout
		{
			set
			{
				bindDetailLayout = value;
			}
		}

		/// <summary>
		/// Clickable once a detail view is set, whatever Click returns.
		/// </summary>
		public override bool CanExecuteClick => detailView != null;
	}

	class SettingsRowBoolean : SettingsRow
	{
		bool boolValue;

		protected override void DoBindLayout()
		{
			Action<bool> onSelect = (value) =>
			{
				// The choice is stored as "True" or "False" under the shared property named by the
				// layout's "key" value.
				Environment.SharedEnvironment.SharedPropertyBag.MutableProperties[layout.DefaultFieldValues["key"]] = value ? bool.TrueString : bool.FalseString;
			};

			if (onBindLayout == null)
			{
				// Assigned before base.DoBindLayout runs, so SettingsRow keeps this binder instead
				// of installing its default one.
				onBindLayout = (layout) =>
				{
					var builder = new DWLinearLayout(System.Drawing.PointF.Empty, this);

					var iconConfirmed = briderel.MustacheIconPath("confirmed");
					var iconDenied = briderel.MustacheIconPath("denied");

					// The name is copied under "Name", the key the label template binds.
					layout.DefaultFieldValues = new Dictionary<string, string>()
					{
						{ "Name", this.layout.DefaultFieldValues != null && this.layout.DefaultFieldValues.ContainsKey("name") ? this.layout.DefaultFieldValues["name"] : null },
					};
					layout.Build(@"<container height=""50"" direction=""vertical"" padding=""10""><label margin=""0,0,10,0"" field=""Name"" /></container>").AddTo(builder);

					if (this.layout.DefaultFieldValues != null && this.layout.DefaultFieldValues.ContainsKey("value"))
					{
						// Only the exact text "True" counts as on.
						boolValue = this.layout.DefaultFieldValues["value"] == "True";
					}

					var labelDenied = new TouchableUIView();
					labelDenied.AttachedViewController = this;
					var deniedLayout = new DWLinearLayout(PointF.Empty, labelDenied);
					deniedLayout.GonerView = labelDenied;
					deniedLayout.SetSize(22, 22);
					deniedLayout.Gravity = Gravity.AlignRight;
					deniedLayout.Alignment = Alignment.AlignRight;
					deniedLayout.PaddingRight = 10;

					var deniedContainer = new DWFrameLayout(new PointF(), deniedLayout);
					layout.Build(@"<image src=""" + iconDenied + @""" height=""22"" padding=""5,4,5,10"" />").AddTo(deniedContainer);

					var labelConfirmed = new TouchableUIView();
					labelConfirmed.AttachedViewController = this;
					var confirmedLayout = new DWLinearLayout(PointF.Empty, labelConfirmed);
					confirmedLayout.GonerView = labelConfirmed;
					confirmedLayout.SetSize(22, 22);
					confirmedLayout.Gravity = Gravity.AlignRight;
					confirmedLayout.Alignment = Alignment.AlignRight;
					confirmedLayout.PaddingRight = 10;

					var confirmedContainer = new DWFrameLayout(new PointF(), confirmedLayout);
					layout.Build(@"<image src=""" + iconConfirmed + @""" height=""22"" padding=""5,4,5,10"" />").AddTo(confirmedContainer);

					deniedLayout.Margin = new Thickness(0, 0, 0, 10);

					builder.VerticalScrollingEnabled = true;

					// The icon for the current value is added first.
					if (boolValue)
					{
						builder.AddView(confirmedContainer);
						builder.AddView(deniedContainer);
					}
					else
					{
						builder.AddView(deniedContainer);
						builder.AddView(confirmedContainer);
					}

					labelDenied.TouchUpInsideEvent += HandleDeniedTouchUpInside;
					labelConfirmed.TouchUpInsideEvent += HandleConfirmedTouchUpInside;

					// Detaches both tap handlers attached just above.
					CleanUp = () =>
					{
						labelDenied.TouchUpInsideEvent -= HandleDeniedTouchUpInside;
						labelConfirmed.TouchUpInsideEvent -= HandleConfirmedTouchUpInside;
					};

					void HandleDeniedTouchUpInside(object sender, EventArgs e)
					{
						builder.BackgroundColor = UIKit.UIColor.White;
						onSelect(false);
					}

					void HandleConfirmedTouchUpInside(object sender, EventArgs e)
					{
						builder.BackgroundColor = UIKit.UIColor.White;
						onSelect(true);
					}
				};
			}

			base.DoBindLayout();
		}
	}

	class SettingsRowSwitch : SettingsRow
	{
		bool defaultValue;
		Action<bool> onChanged;

		internal Action<bool> OnChanged
		{
			set
			{
				onChanged = value;
			}
		}

		void HandleLayoutBinding(LayoutTemplate obj)
		{
			var builder = new DWLinearLayout(System.Drawing.PointF.Empty, this);

			// A "text" key adds a value label after the switch; {0} marks where the switch goes.
			var labelTemplate = @"<container height=""50"" direction=""vertical"" padding=""10"">";

			// Throws when layout or its DefaultFieldValues is null.
			if (layout.DefaultFieldValues.ContainsKey("text"))
				labelTemplate += @"<label field=""Name"" />{0}<label margin=""0,0,10,0"" id=""Value"" />";
			else
				labelTemplate += @"<label margin=""0,0,10,0"" field=""Name"" />{0}";
			
			labelTemplate += "</container>";

			obj.Build(string.Format(labelTemplate, @"<switch color=""#343434"" tintcolor=""#874CEB"" id=""Switch"" alignment=""right"" width=""51"" height=""31"" />")).AddTo(builder);


			var switchControl = builder["Switch"] as DWSwitch;

			// The switch starts at defaultValue.
			switchControl.On = defaultValue;

			switchControl.ValueChanged += (object s, EventArgs e) =>
			{
				// Each toggle writes "True" or "False" to the layout's "Value" property, then
				// calls onChanged, which must be set by then.
				obj.SetProperty("Value", switchControl.On ? "True" : "False");
				onChanged(switchControl.On);
			};
		}

		internal Pelvedor.Controls.DWSwitch SwitchControl { get; }
	}
}
