using System;
using Pelvedor;
using UIKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Pelvedor.Services;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Type representing the result of a QR-code scan.
	/// </summary>
	internal enum QRResultType
	{
		/// <summary>
		/// Members take implicit values from zero in this order, so reordering or inserting changes
		/// any stored or compared value.
		/// </summary>
		BuildingBlock,
		ContactInfo,
		Empty,
		Filter,
		Text,
		PhoneNumber,
		Unknown,
		URL,
		Email,
		SMS
	}
}
