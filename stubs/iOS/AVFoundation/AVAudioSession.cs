// Stand-in of the iOS SDK: the audio session of a device without audio output: it keeps its category and
// activity, but the output cannot be routed and no interruption ever happens.
using System;
using Foundation;

namespace AVFoundation
{
	public class AVAudioSession : NSObject
	{
		static readonly AVAudioSession shared = new AVAudioSession ();

		AVAudioSession () { }

		public static AVAudioSession SharedInstance () => shared;

		public static NSString CategoryAmbient { get; } = new NSString ("AVAudioSessionCategoryAmbient");
		public static NSString CategorySoloAmbient { get; } = new NSString ("AVAudioSessionCategorySoloAmbient");
		public static NSString CategoryPlayback { get; } = new NSString ("AVAudioSessionCategoryPlayback");
		public static NSString CategoryRecord { get; } = new NSString ("AVAudioSessionCategoryRecord");
		public static NSString CategoryPlayAndRecord { get; } = new NSString ("AVAudioSessionCategoryPlayAndRecord");

		public string Category { get; private set; } = CategorySoloAmbient;
		public bool Active { get; private set; }
		public bool OtherAudioPlaying => false;
		public bool InputAvailable => false;

		public NSError SetCategory (NSString category)
		{
			Category = category;
			return null;
		}

		public bool SetCategory (NSString category, out NSError outError)
		{
			outError = SetCategory (category);
			return true;
		}

		public NSError SetActive (bool beActive)
		{
			Active = beActive;
			return null;
		}

		public bool SetActive (bool active, out NSError outError)
		{
			outError = SetActive (active);
			return true;
		}

		/// <summary>There is no speaker to route to: false, with an error.</summary>
		public bool OverrideOutputAudioPort (AVAudioSessionPortOverride portOverride, out NSError outError)
		{
			outError = portOverride == AVAudioSessionPortOverride.None ? null : new NSError (new NSString ("NSOSStatusErrorDomain"), 560161140);
			return outError == null;
		}

		public event EventHandler InterruptionEvent { add { } remove { } }
		public event EventHandler EndInterruptionEvent { add { } remove { } }
	}

	public enum AVAudioSessionPortOverride : ulong
	{
		None = 0,
		Speaker = 0x73706b72,
	}
}
