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
	}
}
