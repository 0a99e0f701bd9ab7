/*
 * Shows a data list's records as a cover flow, a scrolling row of cover images with the centred
 * record's title in a label below, or a no-items message when there are none. SetupControl
 * attaches the OpenFlowView with this control as its data source and builds the title label. On
 * each data change the control picks search results or the full list as activeData, rebuilds the
 * empty view, sizes the flow and starts a load for every cover. LoadImage turns a record's image
 * id into a URL and fetches it through the shared cached image requester. When a cover arrives, it
 * also loads any neighbour that still shows the placeholder, wrapping from the first record to the
 * last. When scrolling settles, UpdateCoverFlow refreshes the title for the centred cover.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Pelvedor.DataModel;
using System.Linq;

namespace Pelvedor.Widgets.DataList
{
	class DLCoverFlow : DLControl, IOpenFlowDataSource
	{
		/// <summary>
		/// The records on screen: search results while the container is searching, otherwise its
		/// full list. It is set in SetupControl and on each data change, and record i is drawn as
		/// cover i.
		/// </summary>
		private List<CMSListContent> activeData;
		private bool IsCleanedUp = false;

		private AMDataField imageField;
		private string emptyViewText;

		protected UIView emptyView;

		/// <summary>
		/// Constructors given a frame, and the parameterless one, replace this screen-sized view,
		/// and SetupControl sets its final frame in every case.
		/// </summary>
		private OpenFlowView coverflow = new OpenFlowView(UIScreen.MainScreen.Bounds);
		private Dictionary<string, UIImageProxy> ImageProxies = new Dictionary<string, UIImageProxy>();
		private UILabel albumLabel;
		/// <summary>
		/// The placeholder shown while a cover loads. LoadImage compares covers with it by
		/// reference to find neighbours still waiting. Only the parameterless constructor loads it
		/// from the bundle.
		/// </summary>
		private UIImage defaultImage;
		
		internal override Environment.DataListView ViewType
		{
			get { return Environment.DataListView.CoverFlow; }
		}


		/// <summary>
		/// The fields of a record that give its cover image and its title.
		/// </summary>
		string CoverFlowImageField
		{
			// Falls back to "ImageId" when there are no settings or the setting is unset. The
			// record's value under this field is cast to string and passed to LoadImage.
			get { return (Settings != null ? Settings.GetValueOrDefault<string>(DLController.CoverFlowImageFieldProperty) : null) ?? "ImageId"; }
		}

		string CoverFlowTextField
		{
			// Falls back to "Name" in the same way; UpdateCoverFlow reads the centred record's
			// value under this field as the title.
			get { return (Settings != null ? Settings.GetValueOrDefault<string>(DLController.CoverFlowTitleFieldProperty) : null) ?? "Name"; }
		}

		protected override void Initialize()
		{
			base.Initialize();
		}
		protected override void HandleDataChanged()
		{
			activeData = DataContainer.IsSearching ? DataContainer.SearchItems : DataContainer.CmsListContent;

			// The empty view is rebuilt on every change so that it takes the current frame and
			// text. It starts hidden.
			ResetEmptyView();

			if (activeData.Count == 0)
				ShowEmptyView();
			else
				HideEmptyView();

			// The image count is set before any load, so that SetImageForPosition has a slot for
			// every index.
			coverflow.NumberOfImages = activeData.Count;

			// A load starts for every record here; the neighbour loads in LoadImage then fill any
			// placeholders that are left.
			for (int i = 0; i < activeData.Count; i++)
				LoadImage(i, (string)activeData[i][CoverFlowImageField]);

			UpdateCoverFlow();
		}
			
		/// <summary>
		/// Sets the title from the record at the centred index. On an empty list the indexer throws
		/// and the catch ends the call, so the label keeps its old text.
		/// </summary>
		private void UpdateCoverFlow()
		{
			// Get the titles:
			try
			{
				coverflow.NumberOfImages = activeData.Count;
				coverflow.SetImageForPosition(coverflow.CurrentScreenIndex, defaultImage);
				albumLabel.Text = (string)(activeData[coverflow.CurrentScreenIndex])[CoverFlowTextField];

				int num = coverflow.IndexToPosition(coverflow.CurrentScreenIndex);
			}
			catch(Exception)
			{

			}
		}

		private void UpdateEmptyView()
		{
			if (emptyView != null)
				((DLNoItemView)emptyView).Text = emptyViewText;
		}

		/// <summary>
		/// The text is kept for the next ResetEmptyView and is also pushed at once to the view that
		/// exists now.
		/// </summary>
		internal string EmptyViewText
		{
			set
			{
				emptyViewText = value;
				UpdateEmptyView();
			}
		}

		#region Constructors

		internal DLCoverFlow(DLSettings settings)
			: base(settings)
		{
		}

		public DLCoverFlow()
		{
			coverflow = new OpenFlowView(View.Frame);
			defaultImage = UIImage.FromBundle("Images/coverflow_placeholder.png");
		}

		public DLCoverFlow(CGRect frame, DLDataContainer dataContainer)
			: base(frame, dataContainer)
		{
			coverflow = new OpenFlowView(frame);
		}

		public DLCoverFlow(IntPtr ptr)
			: base(ptr)
		{
		}

		#endregion

		/// <summary>
		/// DataSource is set before ViewDidLoad so that image requests reach this control, and the
		/// count stays 0 until data arrives. The label is added after the flow so that it draws on
		/// top of it.
		/// </summary>
		protected override void SetupControl()
		{
			coverflow.DataSource = this;
			coverflow.Frame = new CGRect(0, 20, View.Frame.Width, View.Frame.Height);
			coverflow.ViewDidLoad();
			coverflow.NumberOfImages = 0;
			activeData = DataContainer.IsSearching ? DataContainer.SearchItems : DataContainer.CmsListContent;

			Add(coverflow);

			BuildCoverLabel();

			coverflow.DecelerationEnded += coverflow_DecelerationEnded;
		}

		/// <summary>
		/// The navigation bar is disabled while ItemSelected runs and enabled again afterwards, so
		/// it cannot be tapped in the middle of the handler. The record is taken at the centred
		/// index.
		/// </summary>
		private void Click(object sender, EventArgs e)
		{
			EndEditing(true);	

			if (NavigationController != null)
				NavigationController.NavigationBar.UserInteractionEnabled = false;

			var index = coverflow.CurrentScreenIndex;
			var selectedItem = activeData[index];

			// The owning list opens the chosen record.
			if (ItemSelected != null)
				ItemSelected(selectedItem);

			if (NavigationController != null)
				NavigationController.NavigationBar.UserInteractionEnabled = true;
		}
		
		private void ResetEmptyView()
		{
			if (emptyView != null)
				emptyView.RemoveFromSuperview();

			var parentSize = new CGSize(Frame.Width, Frame.Height);
			// The view is inset 20 points on each side and is 88 points tall, centred vertically.
			// For example, a 320×480 frame gives a 280×88 view at x 20, y 240 − 44 = 196.
			var emptyViewSize = new CGSize(parentSize.Width - 20 - 20, 48 + 20 + 20);
			emptyView = new DLNoItemView(new CGRect(new CGPoint(20.0f, (parentSize.Height / 2) - (emptyViewSize.Height / 2)), emptyViewSize)) { Text = emptyViewText };
			emptyView.Hidden = true;
			Add(emptyView);
		}

		void coverflow_DecelerationEnded(object sender, EventArgs e)
		{
			UpdateCoverFlow();
		}

		/// <summary>
		/// Show the empty view:
		/// </summary>
		protected virtual void ShowEmptyView()
		{
			emptyView.Hidden = false;
			coverflow.Hidden = true;
		}

		/// <summary>
		/// Hide the empty view:
		/// </summary>
		protected virtual void HideEmptyView()
		{
			emptyView.Hidden = true;
			coverflow.Hidden = false;
		}

		private void SetCoverTitle()
		{
			albumLabel.Text = activeData[coverflow.CurrentScreenIndex].Name;
		}

		/// <summary>
		/// Cross-fades the title. A new label copying the old one's style is added on top, then
		/// over 0.3 s the old label fades out and the new one fades in. albumLabel refers to the
		/// new label afterwards, so later titles go to it.
		/// </summary>
		private void RemoveCoverLabel()
		{
			UILabel removeLabel = albumLabel;
			albumLabel = new UILabel(albumLabel.Frame);
			this.Add(albumLabel);
			albumLabel.Alpha = 0;
			albumLabel.Font = removeLabel.Font;
			albumLabel.LineBreakMode = UILineBreakMode.WordWrap;
			albumLabel.Lines = removeLabel.Lines;
			albumLabel.BackgroundColor = removeLabel.BackgroundColor;
			albumLabel.TextAlignment = UITextAlignment.Center;
			albumLabel.TextColor = removeLabel.TextColor;
			
			UIView.BeginAnimations("removeCoverLabel");
			{
				UIView.SetAnimationDuration(0.3);
				UIView.SetAnimationCurve(UIViewAnimationCurve.EaseInOut);
				removeLabel.Alpha = 0;
				albumLabel.Alpha = 1;
			}
			UIView.CommitAnimations();
		}

		private void BuildCoverLabel()
		{
			albumLabel = new UILabel(new CGRect(10, 420, 300, 60));
			albumLabel.Font = UIFont.BoldSystemFontOfSize(18.0f);
			albumLabel.LineBreakMode = UILineBreakMode.WordWrap;
			albumLabel.Lines = 2;
			albumLabel.BackgroundColor = UIColor.Clear;
			albumLabel.TextAlignment = UITextAlignment.Center;
			albumLabel.TextColor = UIColor.White;
			// The title is filled before the label is added, so it appears with text when data is
			// already present.
			UpdateCoverFlow();
			Add(albumLabel);
		}

		#region OpenFlowDataSource methods

		/// <summary>
		/// The flow asks for the cover at an index; indices outside activeData are ignored.
		/// </summary>
		void IOpenFlowDataSource.RequestImage(OpenFlowView view, int index)
		{
			if (index >= 0 && index < activeData.Count)
				LoadImage(index, (string)activeData[index][CoverFlowImageField]);
		}

		/// <summary>
		/// The match is case-insensitive against the host or any subdomain: "music.apple.com"
		/// matches, but "notapple.com" does not, because "apple" must follow the start or a dot.
		/// </summary>
		static Regex iTunesHostRegex = new Regex(@"(^|\.)apple\.com$", RegexOptions.IgnoreCase);
		static Regex soundcloudHostRegex = new Regex(@"(^|\.)soundcloud\.com$", RegexOptions.IgnoreCase);

		private void LoadImage(int index, string imageId)
		{
			string url;
			if (imageId.StartsWith("http://"))
			{
				// absolute URL
				url = imageId;
			}
			else if (imageId.StartsWith("/api/data/"))
			{
				// A relative path that starts with a slash replaces the base URL's whole path,
				// keeping only its scheme, host and port.
				url = new Uri(new Uri(Settings.WebService.Url, UriKind.Absolute), imageId).ToString();
			}
			else
			{
				return;
			}
			UIImageProxy proxy;
			// Looks up any proxy already stored under this id.
			ImageProxies.TryGetValue(imageId, out proxy);
			{
				if (index >= 0 && index < activeData.Count)
				{
					// When GetImage returns true, the cover shows the placeholder until the
					// callback delivers an image. When it returns false, the neighbour check below
					// runs immediately.
					if (CachedImageRequester.Default.GetImage(new Uri(url), (image, request) =>
						{
							if (image != null)
								InvokeOnMainThread(delegate()
							{
								// if image is still displayed
								if (index >= 0 && index < activeData.Count && (string)activeData[index][CoverFlowImageField] == imageId)
								{
									// The records may have changed while the image was loading, so
									// it is drawn only if the same index still holds the same
									// image id.
									coverflow.SetImageForPosition(index, image);

									// improve overall performance
									int smallPosition = coverflow.SourcePositionFromRealPosition(index == 0 ? coverflow.NumberOfImages - 1 : index - 1);
									int bigPosition = coverflow.SourcePositionFromRealPosition(index == coverflow.NumberOfImages - 1 ? 0 : index + 1);
									if (coverflow.GetImage(smallPosition) == defaultImage)
										LoadImage(index == 0 ? activeData.Count - 1 : index - 1, (string)activeData[index == 0 ? activeData.Count - 1 : index - 1][CoverFlowImageField]);
									if (coverflow.GetImage(bigPosition) == defaultImage)
										LoadImage(index == activeData.Count - 1 ? 0 : index + 1, (string)activeData[index == activeData.Count - 1 ? 0 : index + 1][CoverFlowImageField]);
								}
							});
						}))
					{
						coverflow.SetImageForPosition(index, defaultImage);
					}
					else
					{
						// improve overall performance
						int smallPosition = coverflow.SourcePositionFromRealPosition(index == 0 ? coverflow.NumberOfImages - 1 : index - 1);
						int bigPosition = coverflow.SourcePositionFromRealPosition(index == coverflow.NumberOfImages - 1 ? 0 : index + 1);
						if (coverflow.GetImage(smallPosition) == defaultImage)
							LoadImage(index == 0 ? activeData.Count - 1 : index - 1, (string)activeData[index == 0 ? activeData.Count - 1 : index - 1][CoverFlowImageField]);
						if (coverflow.GetImage(bigPosition) == defaultImage)
							LoadImage(index == activeData.Count - 1 ? 0 : index + 1, (string)activeData[index == activeData.Count - 1 ? 0 : index + 1][CoverFlowImageField]);
					}
				}
			}
		}

		#endregion

		internal override void CleanUp()
		{
			IsCleanedUp = true;

			base.CleanUp();
		}
	}
}
