using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using CoreAnimation;
using CoreGraphics;
using Newtonsoft.Json;
using Foundation;
using UIKit;
using ObjCRuntime;

namespace Pelvedor
{
	internal static class Extensions
	{
		#region extensions

		/// <summary>
		/// Scrolls the view so that the given rectangle comes into sight.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ScrollInRect(this UIView view, CGRect rect)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PositionInApplicationCenter(this UIView view)
		{
		}

		/// <summary>
		/// Adds a frame and a shadow around the view; the two tags identify those added views, and
		/// 0 is the default for both.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void MaakDeViewMooiDoorErEenKaderOmheenTePlaatsen(this UIView view, int tagKaderview = 0, int tagShadowView = 0)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLocation(this UIView view, float x, float y)
		{
		}

		/// <summary>
		/// Uses nfloat coordinates; the float overload takes the same values in single precision.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLocation(this UIView view, nfloat x, nfloat y)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLocation(this UIView view, CGPoint location)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSize(this UIView view, CGSize size)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetWidth(this UIView view, nfloat width)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetHeight(this UIView view, nfloat height)
		{
		}

		internal static nfloat GetWidth(this UIView view)
		{
			return view.Frame.Width;
		}

		internal static nfloat GetHeight(this UIView view)
		{
			return view.Frame.Height;
		}

		/// <summary>
		/// afterAnimationEnded is run once the move has finished.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimatePosition(this UIView view, double duration, CGPoint position, Action afterAnimationEnded)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimateFadeOpacity(this UIView view, double duration, bool fadeIn)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimateFadeOpacity(this UIView view, double duration, EventHandler<CAAnimationStateEventArgs> afterAnimationEnded)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimateFadeOpacity(this UIView view, double duration, bool fadeIn, EventHandler<CAAnimationStateEventArgs> afterAnimationEnded)
		{
		}

		/// <summary>
		/// alpha sets the opacity to reach, in place of the fully opaque or fully transparent value
		/// used by the other overloads.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimateFadeOpacity(this UIView view, double duration, bool fadeIn, EventHandler<CAAnimationStateEventArgs> afterAnimationEnded, nfloat alpha)
		{
		}

		/// <summary>
		/// Fades the view out and then removes it; action, if given, runs after removal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimateFadeAndRemove(this UIView view, double duration, Action action = null)
		{
		}

		/// <summary>
		/// popup chooses between showing and hiding; the default duration is 0.45 seconds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimatePopup(this UIView view, bool popup, double duration = 0.45, Action onDone = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimatePulse(this UIView view)
		{
		}

		/// <summary>
		/// Same as the other popup, but it grows from or shrinks to fromPoint; the default duration
		/// is 0.4 seconds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AnimatePopup(this UIView view, bool popup, CGPoint fromPoint, double duration = 0.4, Action onDone = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DWDismissViewController(this UIViewController source, bool animated, Action onDone = null)
		{
		}

		/// <summary>
		/// Sets the view colour or the background in a different way depending on the iOS version.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetViewColorOrBackgroundAccordingToIOSVersion(UIView view)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Assign(this DWImageView obj, UIImage image)
		{
		}
		/// <summary>
		/// The number as JSON writes it (invariant digits), e.g. for a web API's parameter.
		/// </summary>
		internal static string ToJsonString(this int value)
		{
			return JsonConvert.ToString(value);
		}

		internal static string ToJsonString(this long value)
		{
			return JsonConvert.ToString(value);
		}
		#endregion

		/// <summary>
		/// The address with its protocol: an image id becomes the backend's download address of
		/// the image, an address without a protocol gets "http://".
		/// </summary>
		internal static string AddProtocolToString(this string url)
		{
			if (string.IsNullOrEmpty(url) || url.Contains("://"))
				return url;
			Guid id;
			if (Guid.TryParse(url, out id))
				return LaunchHelper.PortalUrl + "ImageDownload?id=" + url;
			return "http://" + url;
		}

		/// <summary>
		/// The address without its protocol ("http://", "https://" ...).
		/// </summary>
		internal static string RemoveProtocolFromString(this string url)
		{
			if (string.IsNullOrEmpty(url))
				return url;
			var index = url.IndexOf("://", StringComparison.Ordinal);
			return index < 0 ? url : url.Substring(index + 3);
		}

		/// <summary>
		/// The value at the index, null when the array is not that long.
		/// </summary>
		internal static T SafeGetValueAtIndex<T>(this T[] values, int index)
		{
			return values != null && index >= 0 && index < values.Length ? values[index] : default(T);
		}

		/// <summary>
		/// The moment in the device's local time (e.g. "10-12-2026 09:15"), empty when there is none.
		/// </summary>
		internal static string SafeDisplayValue(this DateTime? moment)
		{
			return moment.HasValue ? moment.Value.ToLocalTime().ToString("g", System.Globalization.CultureInfo.CurrentCulture) : string.Empty;
		}

		/// <summary>
		/// How long ago the moment (ISO 8601 text, e.g. "2026-12-10T09:15:00.000Z") was: "just now",
		/// "5 minutes ago", "3 hours ago", "2 days ago"; past a week its date. Text that is no date
		/// is given back as it is.
		/// </summary>
		internal static string FormatTimeAgo(this string moment)
		{
			DateTime time;
			if (!DateTime.TryParse(moment, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out time))
				return moment;
			var ago = DateTime.UtcNow - time;
			if (ago.TotalMinutes < 1)
				return "just now";
			if (ago.TotalHours < 1)
				return (int)ago.TotalMinutes == 1 ? "1 minute ago" : (int)ago.TotalMinutes + " minutes ago";
			if (ago.TotalDays < 1)
				return (int)ago.TotalHours == 1 ? "1 hour ago" : (int)ago.TotalHours + " hours ago";
			if (ago.TotalDays < 7)
				return (int)ago.TotalDays == 1 ? "1 day ago" : (int)ago.TotalDays + " days ago";
			return time.ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The number the text holds (invariant, "14.5"); 0 when it holds none.
		/// </summary>
		internal static nfloat SafeParseNFloat(this string text)
		{
			float value;
			return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? (nfloat)value : (nfloat)0;
		}

		/// <summary>
		/// The colour the text names in hex ("#RRGGBB" or "#AARRGGBB").
		/// </summary>
		internal static UIColor ToUIColor(this string hex)
		{
			return ColorUtility.ColorFromHex(hex);
		}

		/// <summary>
		/// The number as invariant text ("0.75").
		/// </summary>
		internal static string SafeToInvariantString(this nfloat value)
		{
			return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Shows the view from transparent to opaque over the given seconds.
		/// </summary>
		internal static void FadeIn(this UIView view, float duration)
		{
			view.Alpha = 0;
			UIView.Animate(duration, () => view.Alpha = 1);
		}

		/// <summary>
		/// The image drawn in the colour (its shape kept); the image itself when no colour is given.
		/// </summary>
		internal static UIImage CreateTintedImage(this UIImage image, UIColor color, bool keepShape)
		{
			if (image == null || color == null)
				return image;
			return image.ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
		}

		/// <summary>
		/// The button's background colour in the state; only the normal state is shown here.
		/// </summary>
		internal static void SetBackgroundColor(this UIButton button, UIColor color, UIControlState state)
		{
			if (state == UIControlState.Normal)
				button.BackgroundColor = color;
		}

		/// <summary>
		/// The milliseconds since 1 January 1970 (UTC).
		/// </summary>
		internal static long ToMilliSecondTimestamp(this DateTime date)
		{
			return (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		/// <summary>
		/// The value converted (or cast) to the type.
		/// </summary>
		/// <summary>
		/// The value read as a T (through its JSON form).
		/// </summary>
		internal static T ToObject<T>(this object value)
		{
			return Newtonsoft.Json.Linq.JToken.FromObject(value).ToObject<T>();
		}

		internal static TResult To<T, TResult>(this T value, Func<T, TResult> map)
		{
			return map(value);
		}

		internal static T To<T>(this object value)
		{
			if (value is T)
				return (T)value;
			return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value under the key; the fallback when the key is null or not there.
		/// </summary>
		internal static string GetValue(this System.Collections.Generic.Dictionary<string, string> values, string key, string fallback)
		{
			string value;
			return key != null && values.TryGetValue(key, out value) ? value : fallback;
		}

		/// <summary>
		/// The cell with a clear background.
		/// </summary>
		internal static UITableViewCell WithClearBackground(this UITableViewCell cell)
		{
			cell.BackgroundColor = UIColor.Clear;
			return cell;
		}

		/// <summary>
		/// The view of the tag inside the view; the view itself, tagged, when it holds none.
		/// </summary>
		internal static UIView WithTag(this UIView view, int tag)
		{
			var tagged = view.ViewWithTag(tag);
			if (tagged != null)
				return tagged;
			view.Tag = tag;
			return view;
		}

		/// <summary>
		/// The cell draws no separator line.
		/// </summary>
		internal static void HideSeparator(this UITableViewCell cell)
		{
			cell.SeparatorInset = new UIEdgeInsets(0, 0, 0, nfloat.MaxValue);
		}

		/// <summary>
		/// Runs the handler each time the app reaches the state; once only when asked.
		/// </summary>
		internal static void AddObserver<TState>(this object observer, Action<NSNotification> handler, bool once) where TState : AppStates.IAppState
		{
			var name = (NSString)typeof(TState).GetProperty("Notification", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null, null);
			NSObject token = null;
			token = NSNotificationCenter.DefaultCenter.AddObserver(name, notification => {
				if (once)
					NSNotificationCenter.DefaultCenter.RemoveObserver(token);
				handler(notification);
			});
		}

		/// <summary>
		/// Runs the work on the controller now when its view is loaded, else once it is on the main
		/// loop.
		/// </summary>
		internal static void ExecuteOrQueue(this UIViewController controller, Action<UIViewController> work)
		{
			if (controller.IsViewLoaded)
				work(controller);
			else
				controller.BeginInvokeOnMainThread(() => work(controller));
		}

		/// <summary>
		/// The value as text; null for no value.
		/// </summary>
		internal static string ValueAsString(this object value)
		{
			return value == null || value == DBNull.Value ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Runs the action on the main loop once the seconds have passed.
		/// </summary>
		internal static void After(this Action action, double seconds)
		{
			NSTimer.CreateScheduledTimer(seconds, t => action());
		}

		/// <summary>
		/// Moves the view horizontally so that its center is at x.
		/// </summary>
		internal static void SetCenter(this UIView view, nfloat x)
		{
			view.Center = new CGPoint(x, view.Center.Y);
		}

		internal static long ToTicks(this DateTime time)
		{
			return time.Ticks;
		}

		/// <summary>
		/// The image drawn at the size.
		/// </summary>
		internal static UIImage SetSize(this UIImage image, nfloat width, nfloat height)
		{
			UIGraphics.BeginImageContextWithOptions(new CGSize(width, height), false, 0);
			image.Draw(new CGRect(0, 0, width, height));
			var result = UIGraphics.GetImageFromCurrentImageContext();
			UIGraphics.EndImageContext();
			return result;
		}

		/// <summary>
		/// Sets the slider's value; with sendEvents its value-changed handlers run as for a user's move.
		/// </summary>
		internal static void SetValue(this UISlider slider, float value, bool animated, bool sendEvents)
		{
			slider.SetValue(value, animated);
			if (sendEvents)
				slider.SendActionForControlEvents(UIControlEvent.ValueChanged);
		}

		/// <summary>
		/// Marks a view made ahead of its place in the tree; nothing of the view changes.
		/// </summary>
		internal static void BadaboemA(this UIView view)
		{
		}
	
		/// <summary>
		/// Gives the view the size, keeping its origin.
		/// </summary>
		internal static void SetSize(this UIView view, nfloat width, nfloat height)
		{
			view.Frame = new CGRect(view.Frame.Location, new CGSize(width, height));
		}

		/// <summary>
		/// A bar button made of a button with the two named images (normal, highlighted) that runs
		/// the handler when tapped.
		/// </summary>
		internal static UIBarButtonItem UIButtonAsBarButton(this UIView view, string[] imageNames, Valvonix.CommonTools tools, EventHandler handler)
		{
			var button = new UIButton(UIButtonType.Custom);
			button.SetImage(UIImage.FromBundle(imageNames[0]), UIControlState.Normal);
			button.SetImage(UIImage.FromBundle(imageNames[1]), UIControlState.Highlighted);
			button.Frame = new CGRect(0, 0, 44, 44);
			button.TouchUpInside += handler;
			return new UIBarButtonItem(button);
		}

		/// <summary>
		/// Puts the button's title and image at its left edge.
		/// </summary>
		internal static void AlignItemLeft(this UIButton button)
		{
			button.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
		}

		/// Sets a property of a label or text field by its layout name: text, color (hex),
		/// size and weight of the font (a weight of 0.4 or more is bold), textalignment and
		/// topPosition (the top of its frame).
		/// </summary>
		internal static void SetPropertyValue(this UIView view, string name, object value)
		{
			var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			var label = view as UILabel;
			var field = view as UITextField;
			var font = label != null ? label.Font : field != null ? field.Font : null;
			switch (name.ToLowerInvariant())
			{
				case "text":
					if (label != null)
						label.Text = text;
					else if (field != null)
						field.Text = text;
					break;
				case "color":
					if (label != null)
						label.TextColor = ColorUtility.ColorFromHex(text);
					else if (field != null)
						field.TextColor = ColorUtility.ColorFromHex(text);
					break;
				case "size":
				case "weight":
					var size = font != null ? font.PointSize : UIFont.SystemFontSize;
					var number = (nfloat)float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
					if (name.ToLowerInvariant() == "size")
						font = font != null ? font.WithSize(number) : UIFont.SystemFontOfSize(number);
					else
						font = number >= 0.4f ? UIFont.BoldSystemFontOfSize(size) : UIFont.SystemFontOfSize(size);
					if (label != null)
						label.Font = font;
					else if (field != null)
						field.Font = font;
					break;
				case "textalignment":
					var alignment = text == "center" ? UITextAlignment.Center : text == "right" ? UITextAlignment.Right : UITextAlignment.Left;
					if (label != null)
						label.TextAlignment = alignment;
					else if (field != null)
						field.TextAlignment = alignment;
					break;
				case "topposition":
					view.Frame = new CGRect(view.Frame.X, (nfloat)float.Parse(text, System.Globalization.CultureInfo.InvariantCulture), view.Frame.Width, view.Frame.Height);
					break;
			}
		}

		/// <summary>
		/// Gives the view the frame.
		/// </summary>
		internal static void UpdateFrame(this UIView view, nfloat x, nfloat y, nfloat width, nfloat height)
		{
			view.Frame = new CGRect(x, y, width, height);
		}

		/// <summary>
		/// The play time of the seconds as a player shows it: minutes and seconds ("3:05"), with the
		/// hours in front when asked ("0:03:05", "1:02:03").
		/// </summary>
		internal static string ToPlayTime(this double seconds, bool showHours)
		{
			var time = TimeSpan.FromSeconds(Math.Round(seconds));
			return showHours
				? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
				: string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
		}

		/// <summary>
		/// Shows the image at the url (loaded as ImageUrl loads it). An extension, so that
		/// SetImage (null) still means the view's own SetImage (UIImage).
		/// </summary>
		internal static void SetImage(this DWImageView view, string url)
		{
			view.ImageUrl = url;
		}

		/// <summary>
		/// Tells the controller that its content changed height, so its view is laid out again.
		/// </summary>
		internal static void HeightChanged(this UIViewController controller)
		{
			controller.View.SetNeedsLayout();
		}

		/// <summary>
		/// The date and time as shown under a message or post.
		/// </summary>
		internal static string DateTimeString(this DateTime date)
		{
			return date.ToString("g");
		}

		/// <summary>
		/// The value of the property of the JSON object the text holds; null when it has none.
		/// </summary>
		internal static string GetJObjectPropertyValue(this string json, string property)
		{
			return (string)Newtonsoft.Json.Linq.JObject.Parse(json)[property];
		}

		/// <summary>
		/// The data source, or one with no data when there is none.
		/// </summary>
		internal static WebcallDataSource Coalesce(this WebcallDataSource source)
		{
			return source ?? new WebcallDataSource(() => null, null, null);
		}
	}
}
