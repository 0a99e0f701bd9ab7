// Stand-in of the iOS SDK: a string with attributes; the text and the attributes given are kept.
using System;
using UIKit;

namespace Foundation
{
	public class NSAttributedString : NSObject
	{
		public NSAttributedString (string str) { Value = str ?? ""; }

		public NSAttributedString (string str, UIStringAttributes attributes) : this (str) { Attributes = attributes; }

		public NSAttributedString (string str, UIFont font = null, UIColor foregroundColor = null, UIColor backgroundColor = null) : this (str)
		{
			Attributes = new UIStringAttributes { Font = font, ForegroundColor = foregroundColor, BackgroundColor = backgroundColor };
		}

		public virtual string Value { get; protected set; }
		public virtual nint Length => Value.Length;
		public UIStringAttributes Attributes { get; protected set; }

		public override string ToString () => Value;
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString (string str) : base (str) { }
		public NSMutableAttributedString (NSAttributedString other) : base (other?.Value) { Attributes = other?.Attributes; }

		public virtual void Append (NSAttributedString attrString) => Value += attrString?.Value ?? "";
		public virtual void SetString (string str) => Value = str ?? "";
	}
}
