/*
 * Lays views out in a vertical stack and formats album text. LayoutViews writes an alignment code
 * into each view's Tag and then reads it back. 12345 keeps the view's height, while other codes
 * size the view to fit. 54321 on any view spreads all the views around the middle when space is
 * left over. ParseAlbumTitle splits dash-separated titles and rebuilds a duration from the album's
 * extra info.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading;

using UIKit;
using Foundation;
using CoreGraphics;
using System.Text;
using System.Linq;

namespace Pelvedor
{
	internal static class Util
	{
		static StringBuilder sb = new StringBuilder();

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void LayoutViews (CGRect rect, DWPadding padding, DWAlignment alignment, params UIView[] views)
		{
			PositionViewsVertically (rect, padding, alignment, views);
		}
	
		//Position all given views vertically on given left with given padding between them
		//Starting layout on top.
		//1 view given: full layout possible, center next to centerY
		//2+: first on top with bigger height, last on bottom with bigger height
		[MethodImpl (MethodImplOptions.NoInlining)]
		private static void PositionViewsVertically (CGRect rect, DWPadding margin, DWAlignment alignment, params UIView[] views)
		{
			// Tags are written first, because the loops below read them back.
			foreach(UIView view in views){
				SetContentAlignment (view, alignment);
			}
			var availableWidth = rect.Width - margin.Left - margin.Right;
		
			nfloat yAnchor = 0f;
		
			// Each view keeps its x, is stacked at the running yAnchor, and gets the available
			// width. Views not tagged 12345 are then sized to fit.
			foreach(UIView view in views){
				if(view.Tag == 12345)
				{
					view.Frame = new CGRect(view.Frame.X, yAnchor, rect.Width - margin.Right - margin.Left, view.Frame.Height);
				}
				else
				{
					view.Frame = new CGRect(view.Frame.X, yAnchor, availableWidth, view.Frame.Height);
					view.SizeToFit ();
				}
				yAnchor += view.Frame.Height;
			}
		
			// When the stack with its margins is taller than rect, contentHeight is treated as 0.
			var contentHeight = (float)Math.Ceiling(yAnchor) + margin.Vertical; //Add to maxY at end
			var originY = margin.Top;
			if (contentHeight > rect.Height) {
				contentHeight = 0.0f;
			}
			// Example: rect 500 high, top and bottom margins 24 and contentHeight 300 give
			// available 200.
			nfloat available = rect.Height + margin.Top - margin.Bottom - contentHeight;
			bool hasCenteredView = views.Any(v => v.Tag == 54321);
			if(hasCenteredView && available > 0)
			{
				// Continuing: 4 views give a step of 50. The middle is (500 - 48) / 2 = 226, so a
				// view centered at 20 moves to 20 - 226 + 24 = -182, and each later view moves 50
				// further.
				var ceil = Math.Floor(available/(float)views.Count());
				nfloat bonus = 0f;
				var divide = (nfloat)(( (rect.Height - margin.Bottom - margin.Top) / 2.0) );
				foreach(UIView view in views){
					var yOffsetFromCenter = view.Center.Y - divide;
					yOffsetFromCenter += originY;	
					yOffsetFromCenter += bonus;
					view.Center = new CGPoint(view.Center.X, yOffsetFromCenter);
					bonus += (nfloat) ceil;
				}
			} else{
				//Compensate for layout alignment when scrolling
				foreach(UIView view in views){
					// Without a 54321 view or spare height, every view just moves down by the top
					// margin.
					view.Center = new CGPoint(view.Center.X, view.Center.Y + originY);
				}
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void SetContentAlignment (UIView view, DWAlignment alignment)
		{
			// The horizontal bits are shifted left 2 and the vertical bits right 4, then added. A
			// fully centered alignment replaces this with 54321, and centering on one axis with
			// 12345.
			view.Tag = (int)(alignment & HorizontalAlignments.All);
			view.Tag = view.Tag << 2;
			view.Tag += (int)(alignment & VerticalAlignments.All) >> 4;
			if (alignment.IsCentered()) {
				view.Tag = 54321;
			} else if (alignment.HasCenteredHorizontalAlignment() || alignment.HasCenteredVerticalAlignment()){
				view.Tag = 12345;
			}
		} 

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void StartThread (ThreadStart code, string name = "")
		{
			// Runs the code on a thread-pool thread; the name is not passed on.
			ThreadPool.QueueUserWorkItem(delegate{code();});
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static void ParseAlbumTitle(DWAlbum input, out string outTitle, out string outSubtitle, out string outAdditionalinfo)
		{
			var title = input.Title;
			var subtitle = input.Subtitle;
			var additionalinfo = input.AdditionalInfo;
			if(string.IsNullOrWhiteSpace(subtitle)){
				// Only when there is no subtitle. Split always returns at least one element, so
				// this branch always runs. For "A - B - C/Auteursrecht;" the title is "A", the
				// subtitle "B" and count "C". With any number of parts other than 3, subtitle and
				// count are empty.
				var elements = new List<string>(title.Split(new char[]{'-'}));
				if(elements.Count >= 1)
				{

					// Made 1-based for display.
					var trackIndex = input.TrackIndex + 1;
					var count = elements.Count == 3 ?  elements[elements.Count -1].Trim().Replace("/Auteursrecht", "").Replace(";", "").Replace("\'", "").Trim() : "";

					title = elements[0];
					subtitle = elements.Count == 3 ? elements[1].Trim() : "";
					
					if (!string.IsNullOrWhiteSpace(additionalinfo)) {
						elements = new List<string>(additionalinfo.Split(new char[]{' '}));



						// Drops words starting with "Lengte" and the unit words, keeping numbers
						// and ":"-prefixed parts.
						elements.RemoveAll( s => s.StartsWith("Lengte") || s == "sec" || s == "min" || s == "u" || s == "Giraffe");

						var couldGetTime = false;
						var secondsSpent = 0;
						var stringWithSpaces = new System.Text.StringBuilder();
						// For "Lengte: 3 :45 min", the kept words are "3" and ":45", which build "
						// 3:45". The text then ends with the subtitle, the track number, "(3:45)",
						// the separator text and the count.
						foreach (var e in elements) {
							int time;
							if (Int32.TryParse(e, out time)) {
								if (stringWithSpaces.ToString().StartsWith(":")) {
									stringWithSpaces.Insert(0, "0" + e);
								} else if (stringWithSpaces.ToString().EndsWith(":")){
									stringWithSpaces.Append(e);
								} else {
									stringWithSpaces.Append(" " + e);
								}
								
									secondsSpent += time;
								couldGetTime = true;
							} else if (e.StartsWith (":")) {
								stringWithSpaces.Append(e);
							} else {
								stringWithSpaces.Append (" ");
							}
						}

						

						// With no numbers found, the duration in parentheses is left out.
						if (secondsSpent == 0 && couldGetTime == false) {
							additionalinfo = string.Format("{0} {1}âÂ Â at {2}", subtitle, trackIndex, count);
						} else {
							additionalinfo = string.Format("{0} {1} ({2})âÂ Â at {3}", subtitle, trackIndex, stringWithSpaces.ToString().Trim(), count);
						}
					} else 
					{
						additionalinfo = string.Format("{0} {1}âÂ Â at {2}", subtitle, trackIndex, count);
					}
					
				}
			}
			else
			{
				// A given subtitle is joined to the existing additional info by the same
				// separator.
				additionalinfo = string.Format("{0}âÂ Â at {1}", subtitle, additionalinfo);
			}
			
			title = title.Trim();
			subtitle = subtitle.Trim();
			additionalinfo = additionalinfo.Trim();
			
			outTitle = title;
			outSubtitle = subtitle;
			outAdditionalinfo = additionalinfo;
		}

		public enum VerticalAlignMethod
		{
			top = 0,
			center = 1,
			bottom = 2,
		}
	}
}
