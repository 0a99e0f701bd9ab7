/*
 * A "Styling" list widget that previews the loaded theme. ViewDidLoad colours the table on the
 * main thread, then fills one floating linear layout, added over the view, with a sample "Abc"
 * title row, one row per DesignStyling.AccessoryFonts entry and, below them, a preview panel of
 * icons, text and buttons in the theme's fonts and colours. Items stack in the order they are
 * added, since each goes to the layout's next location. Scrolling the table resizes that layout
 * and greys or darkens the row labels against the scroll offset. Selection, drawing and updates
 * have no effect, and Next and Previous are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using System.Drawing;
using Pelvedor.Controls;
using CoreGraphics;
using Foundation;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	[Widget("Styling")]
	class DesignStylingWidget : BaseList<CMSListContent, Pelvedor.New.DWDoubleListItem>, IAMNextPrevious, IAMUpdateable, ISupportsLiveUpdate
	{
		static int lastSelected;

		/// <summary>
		/// images[0] is the plain arrow and images[1] the same arrow recoloured with the icon
		/// colour; both are null when the bundle has no arrow image.
		/// </summary>
		UIImage[] images;
		/// <summary>
		/// Title, subtitle, body, link and icon colours, in that order; all black without a loaded
		/// theme.
		/// </summary>
		UIColor[] colors;
		string baseFont, headerFont;
		float baseFontSize;
		UIImageView icon, icon_selected;
		UIButton button, button_pressed;
		DWLabel title, subtitle, bodytext, bodytext2;

		UITextField textBox;
		List<WeakReference> accessories;

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			InvokeOnMainThread(this.UpdateTheme);

			var floating = new DWLinearLayout(new PointF(), this);
			floating.SetSize(View.Bounds.Width, 0);
			View.AddSubview(floating);
			BuildView(floating);
			BuildPreview(floating);
		}

		/// <summary>
		/// The preview of the theme under the rows: its icon plain and selected, a title, a
		/// subtitle, a button plain and pressed and two lines of body text, in the theme's fonts
		/// and colours (black and the system font where the theme has none).
		/// </summary>
		void BuildPreview(DWLinearLayout lin)
		{
			// Without a loaded theme an empty lookup is used, so both fonts are null and the
			// system font applies; the title font falls back to the default one.
			var fonts = Pelvedor.Theme.IsLoaded ? Pelvedor.Theme.Fonts : new StringLookup<string>();
			baseFont = fonts.ContainsKey("Default") ? fonts["Default"] : null;
			headerFont = fonts.ContainsKey("Title") ? fonts["Title"] : baseFont;
			baseFontSize = (float)UIFont.SystemFontSize;
			colors = Pelvedor.Theme.IsLoaded ? new[] { Pelvedor.Theme.TitleColor, Pelvedor.Theme.SubTitleColor, Pelvedor.Theme.BodyColor, Pelvedor.Theme.LinkColor, Pelvedor.Theme.IconColor } : new[] { UIColor.Black, UIColor.Black, UIColor.Black, UIColor.Black, UIColor.Black };
			var arrow = UIImage.FromBundle("Images/Arrow.png");
			images = new[] { arrow, arrow == null ? null : arrow.ChangeColor(colors[4]) };

			var width = View.Bounds.Width - 20;
			// 8 × 32 + 16 = 272 points tall; the lines below sit at y 8, 48, 80, 112, 152 and 184.
			var preview = new UIView(new CGRect(0, 0, View.Bounds.Width, 8 * 32 + 16)) { BackgroundColor = UIColor.White };
			icon = new UIImageView(new CGRect(10, 8, 32, 32)) { Image = images[0] };
			icon_selected = new UIImageView(new CGRect(52, 8, 32, 32)) { Image = images[1] };
			title = Line(48, "Title", headerFont, baseFontSize + 4, colors[0]);
			subtitle = Line(80, "Subtitle", headerFont, baseFontSize, colors[1]);
			button = UIButton.FromType(UIButtonType.System);
			// Two buttons share one line: with a 320-point view, width is 300, so each is 145
			// wide, at x 10 and x 165, leaving 10 points at the right.
			button.Frame = new CGRect(10, 112, width / 2 - 5, 32);
			button.SetTitle("Button", UIControlState.Normal);
			button.SetTitleColor(colors[3], UIControlState.Normal);
			button_pressed = UIButton.FromType(UIButtonType.System);
			button_pressed.Frame = new CGRect(width / 2 + 15, 112, width / 2 - 5, 32);
			button_pressed.SetTitle("Button pressed", UIControlState.Normal);
			button_pressed.SetTitleColor(colors[4], UIControlState.Normal);
			bodytext = Line(152, "Body text", baseFont, baseFontSize, colors[2]);
			bodytext2 = Line(184, "More body text", baseFont, baseFontSize - 2, colors[2]);
			foreach (var view in new UIView[] { icon, icon_selected, title, subtitle, button, button_pressed, bodytext, bodytext2 })
				preview.AddSubview(view);
			// The weak reference lets the scroll handler count the preview only while it is alive,
			// reserving 48 points (32 + 16) for it.
			accessories = new List<WeakReference> { new WeakReference(preview) };
			AddItemFloating(lin, preview);

			// UIFont.FromName returns null for an unknown name, so that case also falls back to
			// the system font at the same size.
			DWLabel Line(float y, string text, string font, float size, UIColor color)
			{
				return new DWLabel(new CGRect(10, y, width, 32)) {
					Text = text,
					TextColor = color,
					Font = (font == null ? null : UIFont.FromName(font, size)) ?? UIFont.SystemFontOfSize(size)
				};
			}
		}

		internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
		{
			
		}

		void UpdateTheme()
		{
			// CurrentCollection is the empty list set by the constructor.
			CMSProperties properties = new CMSProperties(CurrentItem, CurrentCollection.Cast<CMSListContent>().ToList());

			TableView.BackgroundColor = UIColor.White;
			TableView.SeparatorColor = properties.ListSeparatorColor.ToUIColor ();
		}

		void BuildView(DWLinearLayout lin)
		{
			LayoutTemplate titleTemplate;

			titleTemplate = new LayoutTemplate(lin.Size.Width, 10)
			{
				DefaultFieldValues = new Dictionary<string, string>
			{
				{ "Name", "Abc" },
			},
			};

			titleTemplate.DefaultFieldNames = new List<string>
		{
			"Name",
		};

			{
				DWLinearLayout lin2 = new DWLinearLayout(new PointF(), this);
				lin2.BackgroundColor = UIColor.White;
				lin2.VerticalScrollingEnabled = true;
				lin2.Padding = new DWPadding(
					0,
					0,
					0,
					-20
				);

				lin2.SetSize(SystemInfo.ScreenWidth, 40);


				titleTemplate.Update(null, (layoutInstance) =>
				{
					layoutInstance.OnSelect += HandleOnSelect;

					lin2.AddView(layoutInstance);
				});

				AddItemFloating(lin, lin2);

				void HandleOnSelect(object sender, EventArgs e)
				{

				}
			}


			foreach (var accc in DesignStyling.AccessoryFonts)
			{
				DWLinearLayout lin2 = new DWLinearLayout(new PointF(), this);
				lin2.BackgroundColor = UIColor.White;
				lin2.VerticalScrollingEnabled = true;
				lin2.Padding = new DWPadding(
					0,
					0,
					0,
					-25
				);
				lin2.SetSize(SystemInfo.ScreenWidth, 50);

				// itemCount counts only the font rows, not the title row; the scroll handler
				// multiplies it by the table's first row height.
				itemCount++;

				titleTemplate = new LayoutTemplate(lin.Size.Width, 10)
				{
					DefaultFieldValues = new Dictionary<string, string>
			{
				{ "Name", accc.Key },
			},
				};

				titleTemplate.DefaultFieldNames = new List<string>
		{
			"Name"
		};

				titleTemplate.Update(null, (layoutInstance) =>
				{
					layoutInstance.OnSelect += HandleOnSelect;

					lin2.AddView(layoutInstance);
				});

				void HandleOnSelect(object sender, EventArgs e)
				{

				}

				AddItemFloating(lin, lin2);
			}

			int i = 0;

			TableView.Source = new TableSource<CMSListContent, DesignStylingSingleContainerItem>(Data, TableView, this);

			TableView.LayoutSubviews();

			TableView.Scrolled += HandleScrolledEvent;
			void HandleScrolledEvent(object sender, EventArgs e)
			{
				int c = 0;
				foreach (var item in accessories)
				{
					if (item.Target != null)
						c++;
				}

				// Example: with a first row 44 points high, three font rows and a live preview,
				// the layout becomes 44 × 3 + 48 = 180 points tall.
				lin.SetSize(this.TableView.ContentSize.Width, TableView.RectForRowAtIndexPath(NSIndexPath.Create(0, 0)).Height * itemCount + (c * (32 + 16)));

				int i2 = 0;
				i = 0;
				double count = 0;
				foreach (var view in lin.ContainerView.Subviews)
				{
					if (i > 1 && view.Tag == -1)
					{
						(view.Subviews[0] as UILabel).TextColor = UIColor.FromName("LightGray");
					}

					if (i2 == 0)
					{
						count = view.Frame.Height;
					}

					// The first subview sets count to its height and then adds its height plus 20.
					// From then on i is always i2 - 1, so each later subview takes the branch
					// below and count stays fixed.
					if (i > i2 - 1)
					{
						count += view.Frame.Height + 20;
					}

					if (i2 == i + 1)
					{
						// Each later subview has a band from start, i2 row heights plus 32 × i2,
						// to one row height further. Its label turns black once the offset passes
						// count, and light grey when the offset lies outside its band.
						var start = i2 * TableView.RectForRowAtIndexPath(NSIndexPath.Create(0, 0)).Height + ((32 * i2));

						if (TableView.ContentOffset.Y > (count))
							(view.Subviews[0] as UILabel).TextColor = UIColor.Black;
						else
							if (!(TableView.ContentOffset.Y > start && TableView.ContentOffset.Y < start + (1 * TableView.RectForRowAtIndexPath(NSIndexPath.Create(0, 0)).Height)))
						{
							(view.Subviews[0] as UILabel).TextColor = UIColor.FromName("LightGray");
						}

						i++;
					}

					i2++;
				}
			}
		}

		void AddItemFloating(DWLinearLayout lin, UIView view)
		{
			PointF location = lin.NextLocation;
			lin.AddView(view, location);
		}

		/// <summary>
		/// Takes the preview's views off the screen as the widget disappears.
		/// </summary>
		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);

			icon.RemoveFromSuperview();
			icon_selected.RemoveFromSuperview();
			title.RemoveFromSuperview();
			subtitle.RemoveFromSuperview();
			button.RemoveFromSuperview();
			button_pressed.RemoveFromSuperview();
			bodytext.RemoveFromSuperview();
			bodytext2.RemoveFromSuperview();
		}

		internal override void DrawCell(CMSListContent item, UITableViewCell cell, NSIndexPath index)
		{
			
		}

		public System.Collections.IList CurrentCollection
		{
			get;
		}

		public object CurrentItem { get; }

		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{

		}

		public void PerformUpdate(ApplicationItem target, PropertyBag changes)
		{
			
		}

		int itemCount;

		public DesignStylingWidget()
		{
			CurrentCollection = new List<CMSListContent>();
		}

		public event EventHandler DidFinishFetchingItems;

		public void Initialize(ApplicationItem item)
		{
			DidFinishFetchingItems?.Invoke(this, EventArgs.Empty);
		}

		public ApplicationItem Next { get { return null; } }

		public ApplicationItem Previous { get { return null; } }

	}
}
