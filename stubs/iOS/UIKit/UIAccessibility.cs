// Stand-in of the iOS SDK: accessibility state of a device on which VoiceOver is off.
using System;

namespace UIKit
{
	public static class UIAccessibility
	{
		public static bool IsVoiceOverRunning => false;
	}
}
