// Stand-in of the iOS SDK: a segmented control keeps its segments' titles and widths and the selected one.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum UISegmentedControlStyle
	{
		Plain,
		Bordered,
		Bar,
		Bezeled
	}

	public class UISegmentedControl : UIControl
	{
		readonly List<string> titles = new List<string> ();
		readonly List<nfloat> widths = new List<nfloat> ();
		nint selectedSegment = -1;

		public UISegmentedControl () { }
		public UISegmentedControl (CGRect frame) : base (frame) { }
		protected internal UISegmentedControl (IntPtr handle) : base (handle) { }
		public UISegmentedControl (params string [] segmentTitles)
		{
			foreach (var title in segmentTitles)
				InsertSegment (title, titles.Count, false);
		}

		public virtual nint NumberOfSegments => titles.Count;

		/// <summary>Setting it does not fire ValueChanged, as on iOS.</summary>
		public virtual nint SelectedSegment {
			get => selectedSegment;
			set => selectedSegment = value;
		}

		public virtual void InsertSegment (string title, nint pos, bool animated)
		{
			var index = (int) Math.Max (0, Math.Min (pos, titles.Count));
			titles.Insert (index, title);
			widths.Insert (index, 0);
		}

		public virtual void SetTitle (string title, nint segment)
		{
			if (segment >= 0 && segment < titles.Count)
				titles [(int) segment] = title;
		}

		public virtual string TitleAt (nint segment) => segment >= 0 && segment < titles.Count ? titles [(int) segment] : null;

		public virtual void SetWidth (nfloat width, nint segment)
		{
			if (segment >= 0 && segment < widths.Count)
				widths [(int) segment] = width;
		}

		readonly HashSet<long> disabledSegments = new HashSet<long> ();

		public virtual bool ApportionsSegmentWidthsByContent { get; set; }

		public virtual void InsertSegment (UIImage image, nint pos, bool animated) => InsertSegment ((string) null, pos, animated);

		/// <summary>A segment out of range is ignored.</summary>
		public virtual void SetEnabled (bool enabled, nint segment)
		{
			if (segment < 0 || segment >= titles.Count)
				return;
			if (enabled)
				disabledSegments.Remove (segment);
			else
				disabledSegments.Add (segment);
		}

		public virtual bool IsEnabled (nint segment) => segment >= 0 && segment < titles.Count && !disabledSegments.Contains (segment);

		public virtual bool Momentary { get; set; }
		public virtual UISegmentedControlStyle ControlStyle { get; set; }
		public virtual UISegmentedControlStyle SegmentedControlStyle { get => ControlStyle; set => ControlStyle = value; }

	}
}
