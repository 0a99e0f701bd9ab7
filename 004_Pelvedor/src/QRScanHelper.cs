/*
 * Scans QR codes with the ZXing mobile scanner and acts on what it reads. ExecuteQrCodescan gets a
 * scanner from DoScan, locks swipes on the widget, shows the scanner as a modal once the main
 * thread is idle and scans continuously. The first read closes the modal, runs OnResume and passes
 * the text to PerformResultAction. PerformResultAction treats the text as an action payload, a
 * URL, an email, an SMS or a phone number, offering the last four through confirmation sheets. It
 * then, on the main thread, runs either the item tagged by AppLaunchTag or a default application
 * item that carries the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using CoreGraphics;
using ZXing.Mobile;
using ZXing.Common;
using ZXing.QrCode;
using ZXing;
using ObjCRuntime;
using ZXing.OneD;
using Foundation;
using System.Text.RegularExpressions;

namespace Pelvedor
{
	internal static partial class QRScanHelper
	{
		/// <summary>
		/// Used by PerformResultAction to recognise a URL and a phone number; the phone number is
		/// taken from the second group.
		/// </summary>
		private static Regex UrlRegex;
		private static Regex PhoneRegex;

		/// <summary>
		/// Instantiate and configure a ZXing Scanner
		/// </summary>
		/// <returns>The scanner view controller.</returns>
		/// <param name="parent">Widget containing this scan call.</param>
		/// <param name="OnResume">Called when the scanner is cancelled.</param>
		private static MobileBarcodeScanner DoScan(WidgetBase parent, Action OnResume)
		{
			// Captured by the scan callback and the cancel handler, which both write to it.
			var result = string.Empty;
			var scanner = new MobileBarcodeScanner (parent.ModalViewController.View);
			scanner.AutoFocus ();
			scanner.Cancel ();
			scanner.TopText = "Hold your phone up to the barcode\nA scan will be performed automatically";
			scanner.BottomText = "";

			// Starts a continuous QR-only scan with 3000 ms between reads, which is stopped again
			// just below; ExecuteQrCodescan starts the scan that runs once the modal is shown.
			scanner.ScanContinuously (new MobileBarcodeScanningOptions {
				DelayBetweenContinuousScans = 3000,
				AutoRotate = false,
				UseFrontCameraIfAvailable = false,
				PossibleFormats = new List<BarcodeFormat> {BarcodeFormat.QR_CODE}
			}, delegate(ZXing.Result obj)
				{
					if (obj != null)
					{
						result = obj.Text;
					}
				});

			scanner.Cancel ();

			// Cancelling switches "Failure" on, dismisses the modal through the cancelAnimated:
			// selector on the main thread, unlocks swipes and calls OnResume.
			scanner.CancelButton.TouchDown += (sender, e) =>
			{
				Parallax.InitChrono().On("Failure");
				UIApplication.SharedApplication.InvokeOnMainThread(() =>	{
					UIApplication.SharedApplication.SendAction(
						new Selector("cancelAnimated:"),
						parent.ModalViewController,
						scanner.CancelButton,
						null);
					if(result == string.Empty)
						result = StoryboardLanguageEngine.ItemPlaceholderValue("ERROR", "Canceled", "");
					parent.UnlockSwipes();
					if (OnResume != null)
						OnResume();
				});
			};

			return scanner;
		}

		/// <summary>
		/// Exec ZXing scan
		/// </summary>
		/// <param name="instance">Instance.</param>
		/// <param name="result">Result.</param>
		/// <param name="OnResume">On resume.</param>
		public static void ExecuteQrCodescan(WidgetBase instance, out string result, Action OnResume)
		{
			// The out value is only set empty here; the scanned text goes to PerformResultAction
			// instead.
			result =string.Empty;
			var scannerView = DoScan (instance, OnResume);

			// Swipes stay locked while the scanner is up, and a read or the cancel button unlocks
			// them.
			instance.LockSwipes ();
			MainThread.CallWhenIdle(() => 
				{
					instance.ShowModalViewController(scannerView, true);

					scannerView.ScanContinuously(new ZXing.Mobile.MobileBarcodeScanningOptions
						{
							DelayBetweenContinuousScans = 4000,
							AutoRotate = false,
							UseFrontCameraIfAvailable = false,
							PossibleFormats = new List<ZXing.BarcodeFormat>{ZXing.BarcodeFormat.QR_CODE}
						}, (obj) =>
						{
							// Null reads are ignored, while the first real read cancels the
							// scanner and dismisses its modal.
							if (obj != null)
							{
								var plainResult = obj.Text;
								instance.UnlockSwipes();
								scannerView.Cancel();
								UIApplication.SharedApplication.InvokeOnMainThread(() =>
									{
										UIApplication.SharedApplication.SendAction(
											new Selector("cancelAnimated:"),
											instance.ModalViewController,
											scannerView.CancelButton,
											null);
										if (OnResume != null)
											OnResume();
										PerformResultAction(instance, plainResult);
									});
							}
						}
					);
				}
			);
		}

		public static void PerformResultAction(WidgetBase parent, string plainResult)
		{
			var result = plainResult.Trim();
			var value= string.Copy(result).Trim();

			Match number;
			Options bjOptions = null;
			ApplicationItem targetItem = null;

			Console.WriteLine("PhoneNumRegex: {0}",PhoneRegex.Matches(plainResult.Trim()).Count);

			var number2= string.Copy(plainResult).Trim();

			// A payload containing "~ExecuteAction" becomes Options with one string argument. Its
			// key is the first dot-separated part of the text after the last slash, lowercased,
			// and its value is read through index when the function is called.
			if(value.Contains("~ExecuteAction"))
			{
				int index = 0;
				bjOptions = new Options()
				{
					NumericArgs = new KeyValuePair<string, Func<double>>[]{},
					StringArgs = new KeyValuePair<string, Func<string>>[]
					{new KeyValuePair<string, Func<string>>((value.Split('/')[value.Split('/').Length-1].Split('.')[0].ToLower()), 
							() => {return value.Split('/')[value.Split('/').Length-1].Split('.')[index];})},
					BoolArgs = new KeyValuePair<string, Func<bool>>[]{},
					DateArgs = new KeyValuePair<string, Func<DateTime>>[]{},
					ImageArgs = new KeyValuePair<string, Func<UIImage>>[]{},
				};

				// index follows a chain of numbers, each pointing further right. For
				// ".../2.x.3.Ok" the parts are 2, x, 3 and Ok: 2 moves index to 2, 3 moves it to
				// 3, and "Ok" ends the chain, so the key is "2" and the argument reads "Ok". The
				// chain stops at a part that is not a number, is not beyond index, or points past
				// the end.
				var parts = value.Split('/')[value.Split('/').Length-1].Split('.');
				int next;
				while (int.TryParse(parts[index], out next) && next > index && next < parts.Length) index = next;
			}
			else
			{
				// Try Url
				Match url = UrlRegex.Match(plainResult);
				// URL, email and SMS exclude each other, but the phone test below runs after
				// whichever of them matched.
				if (url.Success)
				{
					OpenResultUrl (parent, plainResult);
				}
				// Try Email
				else if (plainResult.ToLower ().StartsWith ("smtp:"))
				{
					// The text is wrapped in a ZXing Result only so that its parser can split out
					// the recipient, subject and body.
					var resultEmail = ZXing.Client.Result.ResultParser.parseResult (new ZXing.Result (plainResult, new Byte[]{ }, new ResultPoint[]{ }, BarcodeFormat.QR_CODE)) as ZXing.Client.Result.EmailAddressParsedResult;
					OpenResultEmail (
						resultEmail.Tos.FirstOrDefault (),
						resultEmail.Subject,
						resultEmail.Body);
				} 
				else if (plainResult.ToLower().Contains("sms:") || plainResult.ToLower().Contains("smsto:"))
				{
					var result2 = (ZXing.Client.Result.ResultParser.parseResult (new ZXing.Result (plainResult, new Byte[]{ }, new ResultPoint[]{ }, BarcodeFormat.QR_CODE)) as ZXing.Client.Result.SMSParsedResult);
					var smsuri = plainResult.ToLower().Contains("smsto:") ? "sms://" : "sms:";
					if (result2 != null)
						OpenResultSms(smsuri, result2.Numbers, result2.Body);
				}


				number = TestUrl(number2);
				Console.WriteLine("-----RESULT: {0} --- {1}", number2,number.Success);

				// Try Phone Number separately again!
				if ((PhoneRegex.Match(plainResult).Success || number.Success) && Device.PhoneIsSupported())
				{
					var successMatch = PhoneRegex.Match(number2);

					if (successMatch.Success)
					{
						var numberGroup = successMatch.Groups[2];
						CallPhoneNumber (numberGroup.Value);
					}

				}
				// Try Sting Action Changed!!!
				else if(value.Contains("ExecuteAction")) //Other actions
				{
					// Reached only for the form without "~", and only when the phone branch did
					// not run; it builds the same Options as above.
					int index = 0;
					bjOptions = new Options()
					{
						NumericArgs = new KeyValuePair<string, Func<double>>[]{},
						StringArgs = new KeyValuePair<string, Func<string>>[]
						{new KeyValuePair<string, Func<string>>((value.Split('/')[value.Split('/').Length-1].Split('.')[0].ToLower()), 
								() => {return value.Split('/')[value.Split('/').Length-1].Split('.')[index];})},
						BoolArgs = new KeyValuePair<string, Func<bool>>[]{},
						DateArgs = new KeyValuePair<string, Func<DateTime>>[]{},
						ImageArgs = new KeyValuePair<string, Func<UIImage>>[]{},
					};

					var parts = value.Split('/')[value.Split('/').Length-1].Split('.');
					int next;
					while (int.TryParse(parts[index], out next) && next > index && next < parts.Length) index = next;
				}

			}//Not Actions


			/* 
				       Apps open action
			*/
			UIApplication.SharedApplication.InvokeOnMainThread(() =>
				{
					// Looks up the launch item by AppLaunchTag in the current story's root; an
					// empty tag leaves none.
					var tag = AppLaunchTag;
					targetItem = string.IsNullOrEmpty(tag)? null : Stories.CurrentStory().Root.GetChildByTag(tag);
					// An action payload resets the QR options of the item's view controller, when
					// it is that ZXing page type, and hands the Options to the widget as the
					// "~ExecuteAction" source value.
					if(value.Contains("ExecuteAction")){

						(Stories.StoryboardForItem(parent) as ZXingNetMobile.Page.ViewController)?.ResetQROptions(true);

						parent.SetLayoutSourceValue("~ExecuteAction", bjOptions);

					}else{
						if(targetItem != null)
						{
							targetItem.Do((action)=>{
								// Any other text reaches the launch item as its "qr-data" string
								// argument before the item runs.
								action.StringArgs = new[]{new KeyValuePair<string, Func<string>>("qr-data", () => value)};
							}, instance: parent);
							targetItem.Run();
						}
					}
					if(String.IsNullOrEmpty(tag))
					{
						Console.WriteLine("We are missing a launchTag for this story...starting default");
					}
					// Runs after either branch whenever no launch item was found or the item
					// reported an error. A fresh Application item targets the page of the app info
					// from AppFactory and carries the text in that app's scan field; if it errors,
					// "Failure" is switched on and the item is disposed.
					if(targetItem == null || !String.IsNullOrEmpty(targetItem.Error))
					{
						var selectedApp = AppFactory.GetAppInfo("");
						if(selectedApp!=null) {
							var tagInfo = new ApplicationItem{
								Tag=tag,
								TargetTag=selectedApp.PageTag,
								Type="Application",
								Action=new Logic.Actions.Action{
									Args= new List<MemberInit>{new MemberInit(selectedApp.ScanField, ActionArgType.String).WithValue(value)}
								}
							};
							tagInfo.Run();
							if(tagInfo!=null && !String.IsNullOrEmpty(tagInfo.Error))
							{
								Parallax.InitChrono().On("Failure");
								tagInfo.Dispose();
							}
						}

					}

				});
		}

		private static void CallPhoneNumber (string phoneNumber)
		{
			// Index 0 is Cancel and index 1 is OK, so only OK dials.
			var sender = new UIActionSheet (string.Format ("Using the phone number link that was found in the barcode call:\n{0}?", phoneNumber),
				                null, "Cancel", "OK", null);
			sender.Clicked += (s, ev) => {
				if(ev.ButtonIndex == 1)
					UIApplication.SharedApplication.OpenUrl (new NSUrl (string.Format ("tel:{0}", phoneNumber)));
			};

			#region Abort Processing if the phone number is invalid
			long num;
			bool barefone = false;
			if (!Int64.TryParse (phoneNumber, out num))
				barefone = phoneNumber.StartsWith ("tel:"); 
			// The sheet is shown only for a number that is 7, 11 or 13 characters long, parses
			// whole as a long, or starts with "tel:". For example, "555-12" matches none of these,
			// so "Failure" is switched on and nothing is shown.
			if (!(phoneNumber.Length == 7 || phoneNumber.Length == 11 || phoneNumber.Length == 13)
			    && !(Int64.TryParse (phoneNumber, out num) || barefone)) {
				Parallax.InitChrono ().On ("Failure");
				return;
			}
			#endregion

			UIApplication.SharedApplication.InvokeOnMainThread (() => {
				// Ends editing in the first window so the keyboard is dismissed before the sheet
				// appears there.
				UIApplication.SharedApplication.Windows [0].EndEditing (true);
				sender.ShowInView (UIApplication.SharedApplication.Windows [0]);
			});
		}

		private static void OpenResultUrl(WidgetBase instance, string url)
		{
			var sender = new UIActionSheet (string.Format ("This barcode contains an url to {0}\nDo you want to browse to this URL?", url),
				null, "Cancel", "OK", null);
			sender.Clicked += (s, ev) => {
				if(ev.ButtonIndex == 1)
					instance.OpenUrl(url);
			};

			UIApplication.SharedApplication.InvokeOnMainThread (() => {UIApplication.SharedApplication.Windows [0].EndEditing(true); sender.ShowInView (UIApplication.SharedApplication.Windows [0]);});
		}

		private static void OpenResultEmail (string emailaddress, string subject, string body)
		{
			var sender = new UIActionSheet (string.Format ("This barcode contains an email to {0}\nDo you want to open a new email in your default email application?", emailaddress),
				null, "Cancel", "OK", null);
			sender.Clicked += (s, ev) => {
				if(ev.ButtonIndex == 1)
				{
					// OK opens a new mail with the single recipient, subject and body.
					var mailSender = new Valvonix.MFMessageComposerHelper();
					mailSender.SendMail(null, new []{emailaddress}, subject, body, null);
				}
			};

			UIApplication.SharedApplication.InvokeOnMainThread (() => {UIApplication.SharedApplication.Windows [0].EndEditing(true); sender.ShowInView(UIApplication.SharedApplication.Windows [0]);});
		}

		private static void OpenResultSms (string smsuri, string[] numbers, string message)
		{
			string[] phonenumbers = numbers;

			var sender = new UIActionSheet (""
				,
				null, "Cancel", "OK", null);
			sender.Clicked += (s, ev) => 
				{
					if(ev.ButtonIndex == 1)
					{
						// Builds the URI from smsuri, the numbers joined by ";" and an escaped
						// body: "sms:" with 111 and 222 and the body "Hi there" gives
						// "sms:111;222?body=Hi%20there".
						var urlSms = new NSMutableString();
						urlSms.Append(smsuri);
						for(var index=0; index < phonenumbers.Length; index++){
							var number = phonenumbers[index];
							urlSms.Append(number);
							if(index +1 != phonenumbers.Length) urlSms.Append(";");
						};
						if(!String.IsNullOrEmpty(message))
						{
							urlSms.Append("?body=");
							urlSms.Append(Uri.EscapeDataString(message));
						}
						UIApplication.SharedApplication.OpenUrl(new NSUrl(urlSms.ToString()));
					}
				};

			UIApplication.SharedApplication.InvokeOnMainThread (() => {UIApplication.SharedApplication.Windows [0].EndEditing(true); sender.ShowInView(UIApplication.SharedApplication.Windows [0]);});
		}

	}
}
