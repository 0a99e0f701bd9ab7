/*
 * Builds and fills one table row for an ApplicationItem. CreateView must run first: it links the
 * holder and a DWViewHolderCell to each other and adds a 70x70 image view and a label to the cell.
 * UpdateView then gives the image view the item's image URL and a placeholder name, sets the label
 * to the item's "name", and picks the label's theme style from "url_type". Whenever UIKit lays out
 * the cell, the cell calls back into the holder's LayoutSubViews. The cell also builds its own
 * full-width content view the first time View is read.
 */
using System;

using UIKit;
using Foundation;
using ObjCRuntime;
using System.Timers;
using System.Drawing;

namespace Pelvedor {
	[PelvedorID("1659ed6e-70a2-4892-b8f5-614e27c7770f")]
	[Foundation.Preserve(AllMembers = true)]
	class DWListViewHolder : IViewHolder<ApplicationItem>, IViewHolder, IApplyTheme {

		/// <summary>
		/// All three fields are assigned in CreateView, and UpdateView dereferences ImageView and
		/// label, so UpdateView may only run after CreateView.
		/// </summary>
		DWViewHolderCell cell = null;
		DWImageView ImageView = null;
		UILabel label = null;

		public DWListViewHolder () {
		}

		public void CreateView (DWViewHolderCell instance) {
			// The back link lets the cell's LayoutSubviews reach this holder's LayoutSubViews.
			instance.ViewHolder = this;
			this.cell = instance;
			this.cell.Seperator = new DWImageView(new System.Drawing.RectangleF(0, 0, 0, 0));

			ImageView = new DWImageView(new System.Drawing.RectangleF(0, 0, 70, 70));
			ImageView.BackgroundColor = UIColor.Clear;
			ImageView.Layer.CornerRadius = 0;

			label = new UILabel(new System.Drawing.RectangleF(0, 0, 20, 15));
			label.Font = UIFont.FromName("Tison", (nfloat)14);
			label.TextAlignment = UITextAlignment.Left;
			label.ClipsToBounds = true;

			// This is the style before any item is shown; UpdateView sets it again for each item.
			Theme.ApplyThemeToView(label, "Main-Text-Emphasized");

			cell.AddSubview(ImageView);
			cell.AddSubview(label);
		}

		public void UpdateView (ApplicationItem instance) {
			string DefaultImage = "Image-Placeholder-72x72.jpg";

			// Update UI
			ImageView.Hidden = false;
			ImageView.DefaultImageUrl = DefaultImage;
			ImageView.ImageUrl = instance.Image;
			label.Text = instance["name"];

			// Only the exact, case-sensitive value "Internal" gets plain Main-Text, and any other
			// value, null included, gets the emphasized style. Both branches set a style, so a
			// reused cell never keeps the previous item's look.
			if(instance["url_type"] == "Internal") {
				Theme.ApplyThemeToView(label, "Main-Text");
			} else {
				Theme.ApplyThemeToView(label, "Main-Text-Emphasized");
			}
			LayoutSubViews();
		}

		public void LayoutSubViews () {

		}

		public void ApplyTheme () {
		}

	}

	[global::Foundation.Preserve(AllMembers = true)]
	class DWViewHolderCell : UITableViewCell, ICanUnwireEvents {
		/// <summary>
		/// Stays null until a holder's CreateView assigns it; in that case LayoutSubviews skips the
		/// callback.
		/// </summary>
		IViewHolder viewHolder;
		DWImageView seperator;

		void ICanUnwireEvents.DoUnwireEvents ()
		{
		}

		/// <summary>
		/// What shows the cell's row in its content view.
		/// </summary>
		internal ViewHolder Holder { get; set; }

		internal IViewHolder ViewHolder {
			get { return viewHolder; }
			set {
				viewHolder = value;
			}
		}
			

		DWCellContentView view;

		/// <summary>
		/// The content of the cell that shows one view; made on first use, the cell's width.
		/// </summary>
		internal DWCellContentView View {
			get {
				if (view == null) {
					// FlexibleWidth makes the view follow the content view's width when the cell
					// resizes. Its height is fixed to the bounds at creation.
					view = new DWCellContentView { Frame = ContentView.Bounds, AutoresizingMask = UIViewAutoresizing.FlexibleWidth };
					ContentView.AddSubview (view);
				}
				return view;
			}
		}

		public DWImageView Seperator {
			set { 
				seperator = value;
			}
		}

		public DWViewHolderCell () {
		}

		public DWViewHolderCell (UITableViewCellStyle style, string identifier) : base (style, identifier) {
		}

		public DWViewHolderCell (IntPtr ptr) : base (ptr) {
		}

		public DWViewHolderCell (UITableViewCellStyle style, NSString reuseIdentifier) : base (style, reuseIdentifier) {
		}

		/// <summary>
		/// The base layout runs first so the holder positions its views against the cell's final
		/// bounds.
		/// </summary>
		public override void LayoutSubviews () {
			base.LayoutSubviews ();
			if (viewHolder != null) {
				viewHolder.LayoutSubViews ();
			}
		}


		/// <summary>
		/// The cell's holder when it is a template holder; null otherwise.
		/// </summary>
		internal DWTemplateViewHolder CurrentHolder {
			// The "as" cast gives null rather than throwing when the holder is some other
			// IViewHolder.
			get { return viewHolder as DWTemplateViewHolder; }
		}
	}
}
