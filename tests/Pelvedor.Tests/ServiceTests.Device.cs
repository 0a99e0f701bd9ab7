using System;
using System.Collections.Generic;
using System.Linq;
using AddressBook;
using AddressBookUI;
using EventKitUI;
using Foundation;
using Pelvedor.IoC;
using Pelvedor.Platform.Web.Vcard;
using Pelvedor.Services;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    public partial class ServiceTests
    {
        static UIViewController Root => UIApplication.SharedApplication.KeyWindow.RootViewController;

        static UIViewController Presented
        {
            get
            {
                var presented = Root.PresentedViewController;
                while (presented != null && presented.PresentedViewController != null)
                    presented = presented.PresentedViewController;
                return presented;
            }
        }

        // Job 8: the location service runs on the device's location manager, which has no fix here.
        [Fact]
        public void Location_service_reports_no_fix_on_a_device_without_location()
        {
            ProgramHost.Start();
            var location = ServiceLocator.Get<IUserLocationService>();
            Assert.IsType<UserLocationService>(location);

            var changed = false;
            location.LocationChanged += (s, e) => changed = true;
            Assert.False(location.CanOperate());
            location.RequestLocationChange();
            UIApplication.RunUntilDone();

            Assert.False(changed);
            Assert.Null(location.GetCoordinate());
            Assert.Equal(-1, location.DistanceToLocation(52.37, 4.89));
        }

        [Fact]
        public void Location_region_test_uses_metres_and_unknown_regions_are_ignored()
        {
            ProgramHost.Start();
            var location = ServiceLocator.Get<IUserLocationService>();

            // Amsterdam to Utrecht is about 35 km.
            Assert.True(location.IsInRegion(52.37, 4.89, 52.09, 5.12, 40000));
            Assert.False(location.IsInRegion(52.37, 4.89, 52.09, 5.12, 30000));

            location.StartMonitoringForRegion(52.37, 4.89, 100, "office");
            location.StopMonitoringForRegion("office");
            location.StopMonitoringForRegion("unknown");
            Assert.Throws<ArgumentNullException>(() => location.StopMonitoringForRegion(null));
        }

        // Job 9: calendar access is granted and the event editor opens.
        [Fact]
        public void Calendar_access_granted_opens_the_editor()
        {
            ProgramHost.Start();
            var calendar = ServiceLocator.Get<ICalendarService>();
            Assert.IsType<CalendarService>(calendar);

            calendar.Add(new PropertyBag { { "TITLE", "Meeting" } });
            UIApplication.RunUntilDone();

            var editor = Assert.IsType<EKEventEditViewController>(Presented);
            Assert.NotNull(editor.Event);
            Assert.Same(editor.EventStore, editor.Event.EventStore);

            editor.Complete(EKEventEditViewAction.Canceled);
            UIApplication.RunUntilDone();
            Assert.Null(Root.PresentedViewController);
            Assert.DoesNotContain(editor, DeferredUIService.OpenMessageBlocks);
        }

        [Fact]
        public void Sharing_by_mail_without_a_mail_account_tells_the_user()
        {
            ProgramHost.Start();
            ServiceLocator.Get<IShareService>().ShareWithEmail("News", "<b>Hi</b>", "http://127.0.0.1:1/image.jpg");
            UIApplication.RunUntilDone();

            Assert.Null(Root.PresentedViewController);
            Assert.Equal("Cannot send mail. Check if email is configured correctly.", UserMessage.LastMessage);
        }

        [Fact]
        public void Share_sheet_shows_text_and_link_and_reports_only_real_errors()
        {
            ProgramHost.Start();
            var share = ServiceLocator.Get<IShareService>();
            share.ShareWithFacebook("Look at this", null, "http://example.org/page");
            UIApplication.RunUntilDone();

            var sheet = Assert.IsType<UIActivityViewController>(Presented);
            Assert.Equal("Look at this", sheet.ActivityItems[0].ToString());
            Assert.Equal("http://example.org/page", ((NSUrl)sheet.ActivityItems[1]).AbsoluteString);
            Assert.Contains(sheet, DeferredUIService.OpenMessageBlocks);

            UserMessage.ShowWarning(null, "before");
            sheet.Complete(null, false, new NSError(new NSString("NSCocoaErrorDomain"), (int)Services.ErrorCode.UserDismissed));
            UIApplication.RunUntilDone();
            Assert.Null(Root.PresentedViewController);
            Assert.DoesNotContain(sheet, DeferredUIService.OpenMessageBlocks);
            Assert.Equal("before", UserMessage.LastMessage);

            share.ShareWithTwitter("Tweet", "http://example.org/i.png");
            UIApplication.RunUntilDone();
            ((UIActivityViewController)Presented).Complete(null, false, new NSError(new NSString("NSCocoaErrorDomain"), 4));
            UIApplication.RunUntilDone();
            Assert.StartsWith("Cannot send message:", UserMessage.LastMessage);
        }

        const string Card = "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Jansen;Anna;;;\r\nEMAIL;TYPE=INTERNET:anna@example.org\r\n"
            + "TEL;TYPE=CELL:+31 6 1234\r\nTEL;TYPE=WORK,VOICE:+31 20 5555\r\nTEL;TYPE=WORK,FAX:+31 20 5556\r\n"
            + "ADR;TYPE=HOME:;;Kerkstraat 1;Amsterdam;NH;1017 GA;Nederland\r\nNOTE:Met at the fair\\, 2026\r\n  booth 4\r\nEND:VCARD";

        [Fact]
        public void Contacts_access_is_refused_first_and_a_later_add_shows_the_person_but_cannot_save()
        {
            ProgramHost.Start();
            var contacts = ServiceLocator.Get<IContactsService>();
            Assert.IsType<ContactsService>(contacts);

            contacts.AddFromVCard(Card);
            UIApplication.RunUntilDone();
            Assert.Null(Root.PresentedViewController);

            // The book is kept after the refusal, so the next add shows the person at once.
            contacts.Add(Card);
            UIApplication.RunUntilDone();
            var picker = Assert.IsType<ABUnknownPersonViewController>(Presented);
            Assert.Equal("Anna", picker.DisplayedPerson.FirstName);
            Assert.Equal("Jansen", picker.DisplayedPerson.LastName);
            Assert.Equal("+31 6 1234", picker.DisplayedPerson.Phones[0].Value);
            Assert.Equal(ABPersonPhoneLabel.iPhone, picker.DisplayedPerson.Phones[0].Label);
            Assert.Equal("anna@example.org", picker.DisplayedPerson.Emails[0].Value);

            UserMessage.ShowWarning(null, "before");
            picker.CreatePerson();
            Assert.Equal("before", UserMessage.LastMessage);
        }

        [Fact]
        public void VCard_reads_structured_fields_folded_lines_and_refuses_other_text()
        {
            var card = VCard.Parse(Card);
            Assert.Equal("Kerkstraat 1", card.AddressLine1);
            Assert.Equal("Amsterdam", card.City);
            Assert.Equal("1017 GA", card.PostalCode);
            Assert.Equal("+31 20 5555", card.OfficePhone);
            Assert.Equal("+31 20 5556", card.Fax);
            Assert.Equal("Met at the fair, 2026 booth 4", card.Notes);
            Assert.False(card.PropertyBag.Has("NICKNAME"));
            Assert.Equal("+31 6 1234", card.PropertyBag.Get("MOBILE"));

            var byFormattedName = VCard.Parse("BEGIN:VCARD\nFN:Jan de Vries\nEND:VCARD");
            Assert.Equal("Jan de", byFormattedName.Firstname);
            Assert.Equal("Vries", byFormattedName.Surname);

            Assert.Throws<FormatException>(() => VCard.Parse("Anna Jansen"));
        }

        // Job 10: a push message and a local notification, handed on by the app delegate's callbacks.
        [Fact]
        public void Push_message_from_the_app_delegate_shows_its_alert_and_hands_on_the_content_id()
        {
            ProgramHost.Start();
            var service = Assert.IsType<NotificationService>(ServiceLocator.Get<INotificationService>());
            var received = new List<string>();
            service.NotificationReceived += (id, data) => received.Add(id);

            var app = UIApplication.SharedApplication;
            var data = NSDictionary.FromObjectsAndKeys(new NSObject[] { new NSString("New article"), new NSString("42") }, new NSObject[] { new NSString("alert"), new NSString("contentId") });
            app.Delegate.ReceivedRemoteNotification(app, NSDictionary.FromObjectAndKey(data, new NSString("data")));
            UIApplication.RunUntilDone();

            Assert.Equal(new[] { "42" }, received);
            Assert.Equal("New article", UserMessage.LastMessage);

            // A message without a content id is not handed on.
            var bare = NSDictionary.FromObjectAndKey(new NSString("Hello"), new NSString("alert"));
            app.Delegate.ReceivedRemoteNotification(app, NSDictionary.FromObjectAndKey(bare, new NSString("data")));
            UIApplication.RunUntilDone();
            Assert.Single(received);
        }

        [Fact]
        public void Local_notification_runs_its_action_once_when_the_app_delegate_receives_it()
        {
            ProgramHost.Start();
            var service = Assert.IsType<NotificationService>(ServiceLocator.Get<INotificationService>());
            var processed = new List<string>();
            ArgumentStore seen = null;
            service.LocalNotificationProcessed += (action, arguments) => { processed.Add(action); seen = arguments; };

            var id = Guid.NewGuid();
            var arguments = new ArgumentStore();
            arguments["page"] = "Agenda";
            service.CreateLocalNotification(id, "Meeting starts", DateTime.Now.AddMinutes(5), "open", arguments);
            var app = UIApplication.SharedApplication;
            var notification = app.ScheduledLocalNotifications.Single(n => n.AlertBody == "Meeting starts");

            app.PresentLocalNotificationNow(notification);
            UIApplication.RunUntilDone();
            Assert.Equal(new[] { "open" }, processed);
            Assert.Equal("Agenda", seen["page"]);
            Assert.Equal(ArgumentLocation.BackgroundMessage, seen.Location);

            // A notification that does not repeat is handled once.
            app.PresentLocalNotificationNow(notification);
            UIApplication.RunUntilDone();
            Assert.Single(processed);
        }

        [Fact]
        public void Enabling_push_registers_the_device_and_keeps_the_allowed_settings()
        {
            ProgramHost.Start();
            var service = ServiceLocator.Get<INotificationService>();

            Assert.True(service.EnablePushNotifications());
            Assert.True(service.NotificationsEnabled);
            UIApplication.RunUntilDone();
            var ios = Assert.IsType<NotificationServiceIOS>(ServiceLocator.Get<INotificationServiceIOS>());
            Assert.True(ios.NotificationSettings.Types.HasFlag(UIUserNotificationType.Alert));

            service.NotificationToken = "abc";
            Assert.True(service.DisablePushNotifications());
            Assert.Null(service.NotificationToken);
        }

        [Fact]
        public void Internal_notification_shows_a_queued_message_on_the_main_loop()
        {
            ProgramHost.Start();
            ServiceLocator.Get<IInternalNotificationService>().Queue("Saved");
            UIApplication.RunUntilDone();
            var banner = Assert.Single(UIApplication.SharedApplication.KeyWindow.Subviews.OfType<UIAlertView>());
            Assert.Equal("Saved", banner.Message);
        }

        // Job 11: the audio service plays and pauses the device's player and switches the current source.
        [Fact]
        public void Audio_service_plays_pauses_and_switches_the_current_source()
        {
            ProgramHost.Start();
            var audio = ServiceLocator.Get<IAudioService>();
            Assert.IsType<AudioService>(audio);

            audio.Play();
            Assert.True(audio.IsPlaying);
            audio.Pause();
            Assert.False(audio.IsPlaying);
            audio.PlayOrPause();
            Assert.True(audio.IsPlaying);
            audio.Stop();
            Assert.False(audio.IsPlaying);

            var changes = new List<CurrentAudioSourceChangedEventArgs>();
            ((AudioService)audio).AudioSourceChanged += (s, e) => changes.Add(e);
            var first = new NativeAudioSource { EnclosingApplicationItemId = Guid.NewGuid() };
            var second = new NativeAudioSource { EnclosingApplicationItemId = Guid.NewGuid() };
            var firstInstance = new AudioInstance();
            var secondInstance = new AudioInstance();

            audio.SetCurrentAudioSource(firstInstance, first);
            audio.SetCurrentAudioSource(secondInstance, second);
            audio.SetCurrentAudioSource(secondInstance, second);

            Assert.Equal(2, changes.Count);
            Assert.Null(changes[0].PreviousAudioSource);
            Assert.Same(first, changes[0].NewAudioSource);
            Assert.Same(first, changes[1].PreviousAudioSource);
            Assert.Same(second, changes[1].NewAudioSource);
            Assert.Same(secondInstance, audio.CurrentAudioSourceInstance);
            Assert.Same(second, audio.CurrentAudioSource);
        }

        [Fact]
        public void Native_audio_source_moves_between_the_album_tracks_within_its_bounds()
        {
            var album = new DWAlbum { StreamUrl = "http://127.0.0.1:1/album.mp3" };
            album.Add(new DWTrack());
            album.Add(new DWTrack());
            var source = new NativeAudioSource();
            var prepared = 0;
            source.PreparedToPlayChanged += (s, e) => prepared++;

            source.Load(album);
            Assert.Equal(1, prepared);
            Assert.Same(album[0], source.Track);
            source.Previous();
            Assert.Same(album[0], source.Track);
            source.Next();
            source.Next();
            Assert.Same(album[1], source.Track);

            // A stream whose length is not known yet has no duration.
            Assert.False(source.IsDurationAvailable);
            Assert.Equal(0, source.Duration);
        }

        class AudioInstance : IAudioSource
        {
            public bool IsPlaying => false;
            public DWAlbum Album => null;
            public DWTrack Track => null;
            public void Play() { }
            public void Pause() { }
            public void Stop() { }
            public void Next() { }
            public void Previous() { }
            public void PlayOrPause() { }
            public void HandleCurrentPlaybackTimeChanged(object sender, DurationChangedEventArgs e) { }
            public void HandleAlbumChanged(DWAlbum album) { }
            public void HandleTrackChanged(DWTrack track) { }
            public void HandleDurationChanged(object sender, DurationChangedEventArgs e) { }
            public void HandleDurationBecameAvailable(object sender, DurationAvailableEventArgs e) { }
        }
    }
}
