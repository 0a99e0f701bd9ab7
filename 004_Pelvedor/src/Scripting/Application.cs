/*
 * Exposes the commands a script can call on iOS, covering navigation, audio, mail, phone calls,
 * maps, web links, contacts, calendar entries, message boxes and setting fields on application
 * items. Application extends AppCommands with the PlayTracklist and PlayMusic overloads, which all
 * end in PlayMusicInBackground; the one shared musicPlayer it creates is also the one that
 * StopMusic and PauseMusic act on. Commands that finish later, such as Email and TakePicture, name
 * a completion event with CompletedEvent and raise it on the main loop or after a delay through
 * Device. Device gives scripts the location and a device identifier, and Camera shows an image
 * picker on the topmost view controller.
 */
using System;
using System.Linq;
using System.Reflection;

using Pelvedor.Scripting;
using Newtonsoft.Json;
using Foundation;
using AVFoundation;
using CoreFoundation;
using System.Runtime.InteropServices;
using MediaPlayer;
using System.Drawing;
using UIKit;

namespace Pelvedor
{
	namespace Scripting
	{
		[Preserve(AllMembers=true)]
		[CommandMethod]
		partial class Application : AppCommands
		{
			private Background background;
			
			#region Constructors

			public Application()
			{
			}

			#endregion

			public Background Background {get;}
			
			/// <summary>
			/// Reached from scripts as Navigate and moves the UI to the item by its Id, the same as
			/// Goto.
			/// </summary>
			[ScriptMethod("Navigate")]
			internal void Navigate(ApplicationItem item)
			{
				UIManager.NavigateTo(item.Id);
			}

			[ScriptMethod("PlayTracklist")]
			internal void PlayAlbum(Pelvedor.CMSList list, string urlField, string titleField, string trackNumberField)
			{
				// Passes empty image and artist field names and no record, so the list's first
				// record is the one played.
				PlayAlbum(list, urlField, titleField, trackNumberField, "", "", null);
			}

			[ScriptMethod("PlayTracklist")]
			internal void PlayAlbum(Pelvedor.CMSList list, string urlField, string titleField, string trackNumberField, Pelvedor.CMSListContent first)
			{
				// Same as above, but plays the given record instead of the list's first one.
				PlayAlbum(list, urlField, titleField, trackNumberField, "", "", first);
			}

			[ScriptMethod("PlayTracklist")]
			internal void PlayAlbum(Pelvedor.CMSList list, string urlField, string titleField, string trackNumberField, string imageField, string artistField, Pelvedor.CMSListContent first)
			{
				// Passes a null purchase field and no url postfix on to the full overload.
				PlayAlbum(list, urlField, titleField, trackNumberField, imageField, artistField, null, first);
			}

			[ScriptMethod("PlayTracklist")]
			internal void PlayAlbum(Pelvedor.CMSList list, string urlField, string titleField, string trackNumberField, string imageField, string artistField, string purchaseField, Pelvedor.CMSListContent first)
			{
				PlayAlbum(list, urlField, titleField, trackNumberField, imageField, artistField, purchaseField, null, first);
			}

			[ScriptMethod("PlayTracklist")]
			internal void PlayAlbum(Pelvedor.CMSList list, string urlField, string titleField, string trackNumberField, string imageField, string artistField, string purchaseField, string urlPostFix, Pelvedor.CMSListContent first)
			{
				// The fields are read from first, else from the list's first record; an empty list
				// with no first record fails here.
				var record = first ?? Enumerable.First(list);
				var url = record[urlField] as string;
				var title = record[titleField] as string;
				var image = record[imageField] as string;
				var artists = record[artistField] as string;
				var purchaseUrl = record[purchaseField] as string;
				// Arguments go in title, url order; PlayMusic reorders them so
				// PlayMusicInBackground gets the url first.
				PlayMusic(title, url, artists, image);
			}

			[ScriptMethod("PlayTracklist")]
			internal void PlayAlbum(Pelvedor.CMSList list, Pelvedor.CMSListContent track)
			{
				// All field names are null here, so the next overload falls back to the Title, MP3
				// and Artwork fields.
				PlayAlbum(list, track, null, null, null, null);

			    }

			[ScriptMethod("PlayTracklist")]
			internal void PlayAlbum(Pelvedor.CMSList list, Pelvedor.CMSListContent track, string titleField, string urlField, string urlPostFix, string imageField)
			{
				// Null names fall back to the defaults, but an empty string is kept and used as
				// the key.
				titleField = titleField ?? "Title";
				urlField   = urlField ?? "MP3";
				imageField = imageField ?? "Artwork";
				
				var url   = track[urlField] as string;
				var title = track[titleField] as string;
				var image = track[imageField] as string;

			    var nr = 1;
				// Reads "Track" only when the list has such a data field, and int.Parse throws on a
				// non-numeric value; nr is not used after this.
				var trackField = list.DataFields != null ? list.DataFields.FirstOrDefault (f => f.Name == "Track") : null;
				if (trackField != null) 
				{
					nr = int.Parse (track[trackField.Name] as string);
				}

			    //images come from CMSList items!
			    if(image != null && !image.Contains("http"))
			    {
			        // A bare file name becomes a list-relative path. For example, "cover.png" in
			        // list 5 becomes "{Server}/Data/{AppId}/CMSList/5/cover.png", with the braced
			        // placeholders kept literally by this code. Any value containing "http"
			        // anywhere is left as it is.
			        image = "{Server}/Data/{AppId}/CMSList/" + list.Id + "/" + image;
                }
			    
			    
				// Appended as plain text, so "a.mp3" with "?dl=1" becomes "a.mp3?dl=1". A null url
				// with a postfix becomes just the postfix.
				if (urlPostFix != null) 
					url += urlPostFix;
				// No artist field is read on this path, so artists is always empty.
				this.PlayMusic(title, url, "", image);
			}
			
			/// <summary>
			/// Each PlayMusic overload is reachable under both script names, PlayMusic and
			/// PlayAudio.
			/// </summary>
			[ScriptMethod("PlayMusic")]
			[ScriptMethod("PlayAudio")]
			internal void PlayMusic(string url)
			{
				// Title and artists are empty strings, and artwork takes the default null.
				this.PlayMusicInBackground(url, "", "");
			}
			
			[ScriptMethod("PlayMusic")]
			[ScriptMethod("PlayAudio")]
			internal void PlayMusic(string title, string url)
			{
				this.PlayMusicInBackground(url, title, "");
			}
			
			[ScriptMethod("PlayMusic")]
			[ScriptMethod("PlayAudio")]
			internal void PlayMusic(string title, string url, string artists, string artworkUrl)
			{
				this.PlayMusicInBackground(url, title, artists, artworkUrl);
			}

			[ScriptMethod("PlayMusic")]
			[ScriptMethod("PlayAudio")]
			internal void PlayMusic(string title, string url, string artists, string artworkUrl, string purchaseUrl)
			{
				this.PlayMusicInBackground(url, title, artists, artworkUrl);
			}
			
			[ScriptMethod("StopMusic")]
			[ScriptMethod("StopAudio")]
			internal void StopMusic()
			{
				// musicPlayer is null until the first successful play, so before that call this
				// does nothing.
				if (musicPlayer != null)
					musicPlayer.Stop();
			}
			
			[ScriptMethod("PauseMusic")]
			[ScriptMethod("PauseAudio")]
			internal void PauseMusic()
			{
				// Pausing keeps the same player, so a later play through PlayMusicInBackground
				// stops it and replaces it.
				if (musicPlayer != null)
					musicPlayer.Pause();
			}

			/// <summary>
			/// The single player shared by play, stop and pause. A new one is created on each play
			/// with a valid url.
			/// </summary>
			MPMoviePlayerController musicPlayer;

			/// <summary>
			/// Plays the audio at url with the system player; the audio session is set for playback
			/// so the music goes on in the background. A track already playing is stopped first.
			/// Title, artists and artwork are not shown anywhere yet.
			/// </summary>
			void PlayMusicInBackground(string url, string title, string artists, string artworkUrl = null)
			{
				// NSUrl.FromString returns null for a string it cannot parse, so both an empty url
				// and a malformed url end at the Debug message and no player is touched.
				var contentUrl = string.IsNullOrEmpty(url) ? null : NSUrl.FromString(url);
				if (contentUrl == null)
				{
					Debug("Error: PlayMusic failed because the url is not valid: " + url);
					return;
				}

				var session = AVAudioSession.SharedInstance();
				session.SetCategory(AVAudioSession.CategoryPlayback);
				session.SetActive(true);

				// The old player is stopped before it is replaced, so the previous track does not
				// keep playing next to the new one.
				if (musicPlayer != null)
					musicPlayer.Stop();
				musicPlayer = new MPMoviePlayerController(contentUrl);
				// The new player is prepared and then started straight away; the call does not
				// wait for playback to begin.
				musicPlayer.PrepareToPlay();
				musicPlayer.Play();
			}
		}
		
		[Preserve(AllMembers=true)]
		class Background
		{ 
			#region Fields
			
			private ApplicationItem context = null;
			private WidgetBase screen = null;
			#endregion
			
			#region Constructors
			
			internal Background()
			{
			}
			
			internal Background(WidgetBase screen)
			{					
			}
			
			#endregion
			
			#region Properties

			private Pelvedor.BackgroundManager BackgroundManager { get;}


			private UIKit.UIImageView BackgroundView { get;}

			public float AnimationDuration
			{
				set
				{
				}
			}
			
			public string ImageUrl
			{
				set {
				}
			}
			
			public UIKit.UIImage Image
			{
				set 
				{
				}
			}
			#endregion
		}
		
		/// <summary>
		/// Lets a script take or choose a picture and get it back through TakePictureCompleted.
		/// </summary>
		[Preserve(AllMembers=true)]
		public class Camera
		{
			#region Methods
			/// <summary>
			/// CompletedEvent ties the script call to TakePictureCompleted, so the calling
			/// statement completes when that event is raised.
			/// </summary>
			[CompletedEvent("TakePictureCompleted")]
			public void TakePicture(bool allowCropping = true)
			{
				// The camera where there is one, else the photo library.
				var picker = new UIImagePickerController
				{
					SourceType = UIImagePickerController.IsSourceTypeAvailable(UIImagePickerControllerSourceType.Camera)
						? UIImagePickerControllerSourceType.Camera
						: UIImagePickerControllerSourceType.PhotoLibrary
				};
				// When a picture is picked, the picker is dismissed first and then the original,
				// uncropped image is handed on.
				picker.FinishedPickingMedia += (sender, e) =>
				{
					picker.DismissViewController(true, null);
					PickerFinished(e.OriginalImage, "jpg");
				};
				// Cancelling only dismisses the picker; TakePictureCompleted is not raised, so a
				// waiting script gets no result.
				picker.Canceled += (sender, e) => picker.DismissViewController(true, null);
				var vc = AppDelegate.RootViewController;
				// Walks to the topmost presented controller, because UIKit will not present from a
				// controller that is already presenting another one.
				while (vc != null && vc.PresentedViewController != null)
					vc = vc.PresentedViewController;
				// With no root controller nothing is shown and no event follows.
				if (vc != null)
					vc.PresentViewController(picker, true, null);
			}

		    public event EventHandler<Pelvedor.Scripting.Internals.ResultEventArgs> TakePictureCompleted;

		    #endregion

			UIActionSheet actionSheet = null;
			
			#region Constructors
			
			public Camera()
			{
			}
			#endregion

			void PickerFinished(UIImage image, string extension)
			{
				// The event is raised twice, first with the image, then one second later with a
				// JpegFile at a fixed temp path. Listeners must expect both.
				if (TakePictureCompleted != null) 
				{
					Device.BeginInvokeOnMainThread (() => {
						var e = new Pelvedor.Scripting.Internals.ResultEventArgs ()
						{
							Result = new Pelvedor.Scripting.DataItem[1]
							{
								new Pelvedor.Scripting.DataItem(image)
							},
							Completed = true
						};
						TakePictureCompleted (this, e);

						// The callback returns false, so this timer fires once.
						Device.StartTimer(TimeSpan.FromSeconds(1), ()=>
						{
							TakePictureCompleted (this, new Pelvedor.Scripting.Internals.ResultEventArgs ()
							{
								Result = new DataItem[1]
								{
									new JpegFile (new AccessPath ("Pelvedor.Core/extern/Temp/App.jpg"))
								},
								Completed = true
							});
							return false;
						});
					});
				}
			}
		}
		
		/// <summary>
		/// The base command library whose public members scripts call by name; LevelOfExposure
		/// marks it Public.
		/// </summary>
		[Preserve(AllMembers=true)]
		class AppCommands : ICommandMethodLibrary
		{
			private Settings settings;

			
			#region Methods

			void InternalOpenWebSite(string title, string url, bool openExternal)
			{
				// Forwards with forceDesktop set to false.
				InternalOpenWebSite(title, url, openExternal, false);
			}

			public ExposureLevel LevelOfExposure
			{
				get
				{
					return ExposureLevel.Public;
				}
			}
			
			[System.Reflection.Obfuscation(Exclude = true)]
			public string Name
			{
				get
				{
					// Null when there is no current application, and ShowMessage then shows a null
					// title.
					return ApplicationInfo.Current != null ? ApplicationInfo.Current.Name : null;
				}
			}
			
			[System.Reflection.Obfuscation(Exclude = true)]
			public string AppName
			{
				get
				{
					// Returns the same value as Name.
					return ApplicationInfo.Current != null ? ApplicationInfo.Current.Name : null;
				}
			}
			
			[System.Reflection.Obfuscation(Exclude = true)]
			public string SubTitle
			{
				get {
					return ApplicationInfo.Current != null ? ApplicationInfo.Current.Copyright : null;
				}
			}
			
			public void Initialize()
			{                
 
			}

			void InternalEmail(string address, string subject, string message)
			{
				// No bcc recipient is added.
				InternalEmail (address, subject, message, null);

			}

			void InternalEmail(string address, string subject, string message, string bcc)
			{
				MessageUI.MFMailComposeViewController controller = null;
				// When mail cannot be sent, controller stays null and nothing is presented.
				var success = MessageUI.MFMailComposeViewController.CanSendMail;
				if (success)
				{
					controller = new MessageUI.MFMailComposeViewController();
					controller.SetToRecipients(new string[1]{address});
					if (bcc != null)
						controller.SetBccRecipients(new string[1]{bcc});
					controller.SetSubject(subject);
					// The body is sent as HTML, since the second argument of SetMessageBody is
					// true.
					controller.SetMessageBody(message, true);
				}

				if (!success)
				{
					// No mail account: the user is told, and a listener gets the failure.
					Debug("Error: Email failed because no mail account is set up");
					ShowMessage("No mail account is set up on this device.");
					// Raised at once, from inside the Email call, with ErrorCode.ErrorSend.
					if (this.MailSendCompleted != null)
						this.MailSendCompleted(this, new Pelvedor.Scripting.Internals.ResultEventArgs(new InvalidOperationException("No mail account")) { ErrorCode = ErrorCode.ErrorSend });
				}

				if (success) 
				{
					var root = AppDelegate.RootViewController;
					var vc = root;
					// Steps at most once past the root, because vc no longer equals root after the
					// first step. If the root presents a navigation controller, its top controller
					// is used; if the root presents nothing, vc stays the root.
					while (vc == root && vc.PresentedViewController != null)
					{
						vc = vc.PresentedViewController;

						if (vc is UINavigationController)
							vc = (vc as UINavigationController).TopViewController;
					}

					// OnMailComposeFinished is hooked up only if MailSendCompleted has a listener
					// at this moment; otherwise the composer is only dismissed when it finishes.
					if(this.MailSendCompleted != null)
					{
						controller.Finished += (sender, evt) => 
						{
							this.OnMailComposeFinished(evt);
							(sender as MessageUI.MFMailComposeViewController).DismissModalViewController(true);
						};
							
					}
						else
							controller.Finished += (sender, evt) => (sender as MessageUI.MFMailComposeViewController).DismissModalViewController(true);
				
						// While vc is still being presented or pushed, presenting is deferred by
						// two seconds through Device.StartTimer.
						if(vc.IsBeingPresented || vc.IsMovingToParentViewController)
						{
							Device.StartTimer(TimeSpan.FromSeconds(2), ()=>
							{
								vc.PresentModalViewController(controller, true);
								return true;
							});
						}
						else
							vc.PresentModalViewController(controller, true);
				}
			}
			
			void InternalPush(ApplicationItem applicationItemId)
			{
				UIManager.NavigateTo(applicationItemId.Id);
			}
			
			void InternalOpenWebSite(string title, string url, bool openExternal, bool forceDesktop)
			{
				if (url.Contains(@"facebook.com/") && url.EndsWith(@"/"))
					url = url.TrimEnd('/');

				if (openExternal)
					UIApplication.SharedApplication.OpenUrl(new NSUrl(url));
				else
						UIApplication.SharedApplication.OpenUrl(new NSUrl(url));
			}
			
			void InternalCall(string number)
			{
				UIApplication.SharedApplication.OpenUrl(NSUrl.FromString("tel://" + number));  
			}
			
			void InternalFindRoute(string latitude, string longitude)
			{
				// Comma decimal separators become dots, so latitude "48,137" and longitude
				// "11,575" give "daddr=48.137,11.575".
				UIApplication.SharedApplication.OpenUrl(NSUrl.FromString("http://maps.apple.com/?daddr=" + latitude.Replace(',', '.') + "," + longitude.Replace(',', '.')));

			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Flush(string webservice)
			{
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Tweet(string tweet)
			{
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void FacebookShare(string message, string link, string imageUrl)
			{
			}
			
			/// <summary>
			/// Raised at once when no mail account exists, and later from OnMailComposeFinished
			/// when the composer finishes.
			/// </summary>
			[System.Reflection.Obfuscation(Exclude = true)]
			public event EventHandler<Pelvedor.Scripting.Internals.ResultEventArgs> MailSendCompleted;
			
			/// <summary>
			/// CompletedEvent makes FunctionCallStatement hook its ExecutionCompleted to
			/// MailSendCompleted after the call returns.
			/// </summary>
			[CompletedEvent("MailSendCompleted")]
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Email(string address, string subject, string message)
			{
				InternalEmail(address, subject, message);
			}
			
			[CompletedEvent("MailSendCompleted")]
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Email(string address, string subject, string message, string bcc)
			{
				InternalEmail(address, subject, message, bcc);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Push(Guid applicationItemId)
			{
				// Matches the Guid exactly; when no item is found the failure is only logged.
				var applicationItem = FindAppItem(i => i.Id == applicationItemId);
				if(applicationItem != null)
				{
					InternalPush(applicationItem);
					return;
				}

				Debug("Error: PUSH failed because applicationItem not found");
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void OpenWebSite(string website)
			{
				this.InternalOpenWebSite(website, website, false, false);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void OpenWebSite(string title, string url)
			{
				this.InternalOpenWebSite(title, url, false, false);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void OpenWebSite(string title, string url, bool openexternal)
			{
				this.InternalOpenWebSite(title, url, openexternal, false);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void OpenWebSite(string title, string url, bool openexternal, bool forceDesktop)
			{
				this.InternalOpenWebSite(title, url, openexternal, forceDesktop);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Call(string number)
			{
				InternalCall(number);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void FindRoute(string lat, string longitude)
			{
				InternalFindRoute(lat, longitude);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Set(string id, string key, string value)
			{
				
				Guid guid;
				// Only ids that parse as a Guid continue, and they are then looked up again as
				// strings through SetAppItemProperty.
				if(!Guid.TryParse(id, out guid))
				{
					Debug("Comando 'Set' für AppItem " + id + ": Not a GUID - cannot store data (for the moment, will do something with Magic Numbers in the future)");
					return;
				}
				
				this.SetAppItemProperty(id, key, value);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void SetAppItemProperty(string id, string key, string value)
			{
				// The id is matched as a string, ignoring case; the Guid overload below returns
				// silently when nothing is found.
				var node = FindAppItem(i => i.Id.ToString().Equals(id, StringComparison.OrdinalIgnoreCase));
				if (node == null) {
					System.Diagnostics.Debug.WriteLine("Error in SetAPPItemProperty - ApplicationNode was NULL");
					return;
				}

				SetAppItemField(node, key, value);
			}

			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void SetAppItemPropertie(Guid id, string key, string value)
			{
				var node = FindAppItem(i => i.Id == id);
				if (node == null)
					return;

				SetAppItemField(node, key, value);
			}

			/// <summary>
			/// The first item of the current application that matches, or null.
			/// </summary>
			static ApplicationItem FindAppItem(Func<ApplicationItem, bool> match)
			{
				// Delegates the search to CommandHandler, wrapping the match in a lambda.
				return CommandHandler.FindApplicationItem(i => match(i));
			}

			void SetAppItemField(ApplicationItem appItem, string key, string value)
			{
				// Custom property keys are matched ignoring case.
				var field = appItem[key];
				
				var processedValue = value;
				// Processing repeats while the value still matches ProcessStringContext.Pattern,
				// so a result that itself matches the pattern is processed again.
				while(processedValue.Matches(ProcessStringContext.Pattern))
					processedValue = processedValue.ProcessString(ProcessStringContext.Deep);
				
				if(field == null){

					// A new field is added only when the key is a known application field name or
					// matches the item or its parent; appItem.Parent must not be null here.
					if (ApplicationInfo.Current.ApplicationFields.Concat (new string[2] { appItem.Name, appItem.Parent.Name })
						.FirstOrDefault (f => f == key) != null) 
					{
						// Example: with key "Title" in ApplicationFields, the field is created
						// with the processed value. An unknown key is dropped silently.
						appItem[key] = processedValue;
					}
					
					if(key.Equals("Detail", StringComparison.OrdinalIgnoreCase)){
						return;
					}
				}
				
				if(field != null)
				{
					
					if(processedValue == null){
						// A null processed value is stored as an empty string, and the page is not
						// rebound in this case.
						appItem[key] = "";
						return;
					}
					
					appItem[key] = processedValue;
					
					// The page is rebound only when it is showing this item, so the new value
					// appears on screen.
					if(appItem.Id == WidgetBase.CurrentPage.CurrentlyDisplayedApplicationItemId){
						
						WidgetBase.CurrentPage.BindApplicationItem(appItem,false);
					}
				}
			}

			[ScriptProperty("Settings")]
			[System.Reflection.Obfuscation(Exclude = true)]
			internal Settings Settings
			{
				get
				{
					return this.settings;
				}
			}

			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Debug(string msg)
			{
				// Debug and Notify both write only to the console.
				Console.WriteLine(msg);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void Notify(object data)
			{
				Console.WriteLine(data);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void AddAttendeeAsContact(object input, string template)
			{
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void AddContact(string firstname, string lastname, string email, string phone)
			{
				var contact = new PropertyBag();
				// The contact service receives the fields under these upper-case keys.
				contact["FIRSTNAME"] = firstname;
				contact["LASTNAME"] = lastname;
				contact["EMAIL"] = email;
				contact["PHONE"] = phone;
				IoC.ServiceLocator.Get<Services.IContactsService>().Add(contact);
			}
			
			[PelvedorMethod]
			[System.Reflection.Obfuscation(Exclude = true)]
			public void AddEvent(string eventName, string startDate, string endDate, string location, string url)
			{
				var record = new PropertyBag();
				record["TITLE"] = eventName;
				// Dates are handed on as the strings the script passed, without parsing.
				record["STARTDATE"] = startDate;
				record["ENDDATE"] = endDate;
				record["LOCATION"] = location;
				record["URL"] = url;
				IoC.ServiceLocator.Get<Services.ICalendarService>().Add(record);
			}
			#endregion.

			[PelvedorMethod("GoHome")]
			internal void GoHome()
			{
				// Returns to the first screen; this does nothing when there is no navigation
				// controller.
				var navigation = AppDelegate.NavigationController;
				if (navigation != null)
					navigation.PopToRootViewController(true);
			}

			[PelvedorMethod("GoBack")]
			internal void GoBack()
			{
				GoBack(1);
			}

			[PelvedorMethod("GoBack")]
			internal void GoBack(int steps = 1)
			{
				// Never past the first screen.
				var navigation = AppDelegate.NavigationController;
				if (navigation == null)
					return;
				var controllers = navigation.ViewControllers;
				// Example: with 4 controllers and steps 1, target is 2. With steps 10, target is
				// 0, the root. With steps 0 or a negative number, target is 3 or more and nothing
				// is popped.
				var target = Math.Max(0, controllers.Length - 1 - steps);
				if (target < controllers.Length - 1)
					navigation.PopToViewController(controllers[target], true);
			}

			[PelvedorMethod("Goto")]
			internal void Goto(ApplicationItem item)
			{
				UIManager.NavigateTo(item.Id);
			}

			[PelvedorMethod("ShowMessage")]
			internal void ShowMessage(string message)
			{
				// Uses the application Name as the title.
				ShowMessage(Name, message);
			}

			[PelvedorMethod("ShowMessage")]
			internal void ShowMessage(string title, string message)
			{
				IoC.ServiceLocator.Get<Services.IMessageService>().ShowMessage(title, message);
			}

			[PelvedorMethod("ShowAlert")]
			internal void ShowAlert(string message)
			{
				// Behaves exactly like ShowMessage with one argument and has no timeout.
				ShowMessage(Name, message);
			}

			[PelvedorMethod("ShowAlert")]
			internal void ShowAlert(string title, string message, int timeout)
			{
				// The timeout is passed on to the message service unchanged.
				IoC.ServiceLocator.Get<Services.IMessageService>().ShowMessage(title, message, timeout);
			}
			
			#region Constructors

			public AppCommands()
			{
		    }
		    #endregion

			/// <summary>
			/// Maps the composer result to MailSendCompleted. Cancelled, Failed and Saved all
			/// report ErrorSend, and any other result raises nothing.
			/// </summary>
			void OnMailComposeFinished(MessageUI.MFComposeResultEventArgs evt)
			{
				var e = new Pelvedor.Scripting.Internals.ResultEventArgs ();
				switch (evt.Result) 
				{
				case MessageUI.MFMailComposeResult.Cancelled:
				case MessageUI.MFMailComposeResult.Failed:
				case MessageUI.MFMailComposeResult.Saved:
					e.ErrorCode = ErrorCode.ErrorSend;
					MailSendCompleted (this, e);
					break;
				case MessageUI.MFMailComposeResult.Sent:
					e.Completed = true;
					MailSendCompleted (this, e);
					// After Sent, a second completed event follows one second later; the callback
					// returns false, so this happens once.
					Device.StartTimer (TimeSpan.FromSeconds (1), () =>
						{
							MailSendCompleted (this, new Pelvedor.Scripting.Internals.ResultEventArgs ()
							{
								Completed = true
							});
							return false;
						});
					break;
				}
			}
		}
		
		[Preserve(AllMembers=true)]
		partial class Device
		{
			
			#region Properties

			[System.Reflection.Obfuscation(Exclude = true)]
			[ScriptProperty("Latitude")]
			internal double Latitude
			{
				get
				{
					// 0 while the device has no fix.
					var coordinate = IoC.ServiceLocator.Get<Services.IUserLocationService>()?.GetCoordinate();
					return coordinate.HasValue ? coordinate.Value.Latitude : 0;
				}
			}
			
			[System.Reflection.Obfuscation(Exclude = true)]
			[ScriptProperty("Longitude")]
			internal double Longitude
			{
				get
				{
					// Also 0 when no location service is registered, through the null-conditional
					// call.
					var coordinate = IoC.ServiceLocator.Get<Services.IUserLocationService>()?.GetCoordinate();
					return coordinate.HasValue ? coordinate.Value.Longitude : 0;
				}
			}
			
			[System.Reflection.Obfuscation(Exclude = true)]
			[ScriptProperty("Identifier")]
			internal string Identifier
			{
				get
				{
				    var udi = UIDevice.CurrentDevice.IdentifierForVendor?.AsString();
				    // When there is no vendor identifier, or it equals that literal, a fresh
				    // random Guid is returned on every read, so the value differs between reads.
				    return (udi == "xCFUUID" || udi == null) ? Guid.NewGuid().ToString() : udi;
				}
			}
			
			[System.Reflection.Obfuscation(Exclude = true)]
			[ScriptProperty("OS")]
			internal string OS
			{
				get
				{
					return "Android";
				}
			}
			#endregion
			
			#region Constructors
			
			public Device()
			{
			}
			#endregion

			/// <summary>
			/// Runs the action on the main loop.
			/// </summary>
			internal static void BeginInvokeOnMainThread(Action action)
			{
				UIApplication.SharedApplication.BeginInvokeOnMainThread(action);
			}

			/// <summary>
			/// Calls the callback on the main loop every interval for as long as it returns true.
			/// </summary>
			internal static void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				// The first call comes one interval after scheduling, not immediately.
				NSTimer.CreateRepeatingScheduledTimer(interval, timer =>
				{
					if (!callback())
						timer.Invalidate();
				});
			}
		}

		[Preserve(AllMembers=true)]
		public class Settings : IScriptableProperties
		{

			#region Methods.
			public void SetProperty(string name, object value)
			{
			}
			#endregion
		}
	}
}
