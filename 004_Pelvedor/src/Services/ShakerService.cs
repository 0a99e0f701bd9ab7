/*
 * Exchanges contact requests by shaking the device. A shake posts the user's own ShakeInfo to a
 * hub, and the ShakeInfo entries the hub returns become invitations the user confirms or denies.
 * Configure supplies the settings and Prepare supplies the application item whose view holds the
 * controls. Startup then synchronizes time, fetches the self info, builds Self and installs the
 * motion callbacks. SendShake blocks further shakes until motion processing ends, posts Self and
 * hands the reply to ShakeResult, which raises ShakeReceived, or queues it while the attendee list
 * animates. KeepRequests, hooked to ShakeReceived, stores the requests; ConfirmResponse and
 * CancelConfirm post the answer and raise ShakeConfirmed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CoreGraphics;
using Foundation;
using UIKit;
using System.Net;
using Newtonsoft.Json;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    class ShakeInfo
    {
        /// <summary>
        /// Round-trip delay from NetworkTimeProtocol.ComputeRoundtripDelay. InvitationsReceived can
        /// require it to be below twice the own delay.
        /// </summary>
        public int Roundtrip;
        /// <summary>
        /// 999999.0 in both Lat and Lng marks an unknown position, which is what Startup sets until
        /// a coordinate is known.
        /// </summary>
        public double Lng;
        public double Lat;
        /// <summary>
        /// Tolerance in the units of Lat and Lng, added to the other side's tolerance when
        /// positions are compared. It is altitude / 10000 when known, and 1000.0 means unknown.
        /// </summary>
        public double GeoOffset;
        public string Name;
        public string PhotoId;
        public string DeviceId;
        public string Id;
        /// <summary>
        /// Set by ConfirmResponse or CancelConfirm; ConfirmShake reads it to choose between Confirm
        /// and Deny.
        /// </summary>
        public bool Confirmed;
        public string Payload;
    }

    [Preserve(AllMembers = true)]
    partial class ShakerService : DeferredUIService, IShakerService, ISupportsApplicationItem
    {
        /// <summary>
        /// Markup for one list row: a 64x64 image bound to ImageId, a label bound to Name, and a
        /// small checkbox image.
        /// </summary>
        internal const string ItemTemplate = @"<container direction=""H"" padding=""10""><image width=""64"" height=""64"" data-field=""ImageId"" padding=""5"" gravity=""center"" /><label data-field=""Name"" fontSize=""24"" padding=""5"" gravity=""center"" /><image width=""13"" height=""13"" name=""checkbox"" padding=""0,0,0,5"" gravity=""center"" /></container>";

        double TriggerValue
        {
            // Clamped to 0..1, so 1.7 is stored as 1 and -0.2 as 0. The shake trigger fires when
            // the stored value reaches 1.
            set { _triggerValue = Math.Max(0, Math.Min(1, value)); }
        }
        double _triggerValue;

        public bool Allowed
        {
            get { return _allowed; }
            // The setter also enables or disables the tap button, so ApplicationItem must be set
            // first.
            set { _allowed = value; _applicationItem.View.GetButton("buttonTap").Enabled = value; }
        }
        bool _allowed = true;

        string _url;

        /// <summary>
        /// The settings given by Configure: ShakerServiceUrl (the shaker server),
        /// ShakerServiceTimeServer (the time server's host), ShakerServiceThreshold and
        /// DefaultProviderUrl.
        /// </summary>
        PropertyBag Settings = new PropertyBag();

        /// <summary>
        /// Setting this wires the intro close button, subscribes to app signals, and shows the
        /// introduction if it has not been shown yet.
        /// </summary>
        public ApplicationItem ApplicationItem
        {
            set
            {
                _applicationItem = value;     

                if (_applicationItem.View != null)
                    _applicationItem.View.GetButton("Intro_CloseMessage").TouchUpInside += (sender, e) => CloseIntroduction(sender, e);

                // Foreground resends Self with the current position. Background replaces the
                // motion callbacks with ones that do nothing until StartConnection runs again.
                // Each set adds one more handler.
                ContextService.Context.CustomSignal += signal =>
                {
                    if (signal == Signals.ApplicationDidEnterForeground)
                        UpdateSelfInfo();
                    else if (signal == Signals.ApplicationDidEnterBackground)
                        Shutdown();
                };

                if (!PelveDorProvider.Instance.PreferenceBag.ContainsKey("Shaker_IntroductionDisplayed"))
                {
                    // First run: the flag is created as false so that the cast below has a value
                    // to read.
                    PelveDorProvider.Instance.PreferenceBag["Shaker_IntroductionDisplayed"] = false;
                }

                // Not shown yet: the introduction waits for a boot loader run named after this
                // class; the work reports 100% at once and Completed shows the introduction.
                if (!(bool)PelveDorProvider.Instance.PreferenceBag["Shaker_IntroductionDisplayed"])
                {
                    var boot = new BootLoader();
                    boot.WorkAction = delegate(ProgressCallback progress, object state) {
                        progress(100, string.Empty);
                    };
                    boot.Completed += delegate {
                        ShowIntroduction();
                    };
                    boot.Start(typeof(ShakerService).Name);
                }
            }
        }

        private ApplicationItem _applicationItem;

        public bool Pending
        {
            set
            {
                // true shows the pending label and image and hides the tap button and its label;
                // false does the reverse.
                _applicationItem.View.GetLabel("attendeeRequestPendingLabel").Hidden = 
                    _applicationItem.View.GetImage("attendeeRequestPendingImage").Hidden = !value;

                _applicationItem.View.GetButton("buttonTap").Hidden =
                    _applicationItem.View.GetLabel("buttonTapLabel").Hidden = value;
            } 
        }

        /// <summary>
        /// Set while the invitations screen is open. StartInvitationsScreen does nothing while it
        /// is true; the close paths clear it.
        /// </summary>
        internal bool displayOpen = false;

        public event Action ShakeSent;
        public event Action ShakeCompleted;

        /// <summary>
        /// Queued while animating is set. The animation's completion in StartInvitationsScreen runs
        /// it once and clears it.
        /// </summary>
        private System.Action _afterAnimationActions;
        /// <summary>
        /// Assigned by HandleRequests to raise ShakeCompleted through ExecuteDeferredUIAction.
        /// </summary>
        private System.Action _completeAction;

        public event Action<IEnumerable<ShakeInfo>> ShakeReceived;
        public event Action<ShakeInfo> ShakeConfirmed;

        private System.Action<IEnumerable<ShakeInfo>> _invitationsClosed;
        private System.Action<ShakeInfo> _invitationHandled;

        System.WeakReference display;

        List<ShakeInfo> PendingInvitations;

        /// <summary>
        /// Own round-trip delay measured at the last SendShake; it is the limit for others'
        /// Roundtrip in InvitationsReceived.
        /// </summary>
        private int roundtrip = 0;

        /// <summary>
        /// Requests the user can answer. The allow and ignore buttons index into it by their Tag.
        /// </summary>
        public List<ShakeInfo> Invitations
        {
            get;
        } = new List<ShakeInfo>();

        bool introOnScreen = false;

        private static readonly int PROTOCOL = 9430;
        /// <summary>
        /// Date mask handed to the time synchronization together with PROTOCOL.
        /// </summary>
        private static readonly string TSFORMAT = NetworkTimeProtocol.DateMask;

        private string HubUrl;

        /// <summary>
        /// Set by SendShake and cleared by AfterProcessedEnd; while it is set, the shake trigger
        /// reports false.
        /// </summary>
        private bool _shakeBlocked = false;

        private bool _shakePending = false;

        ApplicationItem detailChild = null;

        /// <summary>
        /// The attendees the board of the shaker shows, one at a time.
        /// </summary>
        readonly BoardDataSource attendees = new BoardDataSource();

        /// <summary>
        /// Set while the attendee list moves on screen; _afterAnimationActions run when it ends.
        /// </summary>
        bool animating;

        /// <summary>
        /// The user's own entry. Startup builds it, its position is refreshed before each post, and
        /// it is null until the self info reply arrives.
        /// </summary>
        public ShakeInfo Self;
        
        /// <summary>
        /// Feeds one request through InvitationsReceived as if the hub had sent it; its Id stays
        /// null.
        /// </summary>
        public void AddTestShake(string name, string photo, string deviceid)
        {
            var shake = new ShakeInfo()
            {
                Name = name,
                PhotoId = photo,
                DeviceId = deviceid
            };

            InvitationsReceived(new[] { shake });
        }

        public void Prepare(ApplicationItem widget)
        {
            ApplicationItem = widget;
            // Removing first keeps KeepRequests subscribed only once, however often Prepare runs.
            ShakeReceived -= KeepRequests;
            ShakeReceived += KeepRequests;
        }

        public void Configure(PropertyBag settings)
        {
            Settings = settings;
            // The time server has to be set here before Startup synchronizes against it.
            NetworkTimeProtocol.Server = settings.GetValue("ShakerServiceTimeServer");
        }

        public void Startup()
        {
            // Each step waits for the one before: time sync, then GET /selfinfo, then building
            // Self and the connection. A reply that cannot be parsed stops the chain, and _url
            // then stays as it was, so UpdateSelfInfo sends nothing on a first run.
            NetworkTimeProtocol.Synchronize(PROTOCOL, TSFORMAT, synchronized =>
            {
                var msg = new NetworkMessage(Settings.GetValue("ShakerServiceUrl"));
                var offset = NetworkTimeProtocol.OffsetInMilliseconds;

                msg.SendAsync("GET", "/selfinfo", (success, value) =>
                {
                    ShakeInfo selfReceived;
                    try
                    {
                        selfReceived = JsonConvert.DeserializeObject<ShakeInfo>(value);
                    }
                    catch (Exception e)
                    {
                        // self did not arrive, we need to retry (later)
                        MetricsService.TrackError(new WebException("Retry: " + e.Message, e));
                        return;
                    }

                    const string PICTURE = "http://graph.facebook.com/{0}/picture?width=80&height=80";

                    // The 999999.0 and 1000.0 values mark an unknown position; InvitationsReceived
                    // skips its distance filter while they hold.
                    Self = new ShakeInfo()
                    {
                        Name = PelveDorProvider.Instance.UserName,
                        Id = selfReceived.Id,
                        PhotoId = string.Format(PICTURE, PelveDorProvider.Instance.UserIdentity),
                        DeviceId =  PelveDorProvider.Instance.DeviceId,
                        Roundtrip = NetworkTimeProtocol.ComputeRoundtripDelay(),
                        Lng = 999999.0,
                        Lat = 999999.0,
                        GeoOffset = 1000.0
                    };

                    // A known coordinate replaces the markers.
                    var acc = PelveDorProvider.Instance.CurrentCoordinate;
                    if (acc != null)
                    {
                        Self.Lat = acc.Coordinate.Latitude;
                        Self.Lng = acc.Coordinate.Longitude;
                        // For example, an altitude of 2500 gives a tolerance of 0.25.
                        Self.GeoOffset = acc.Altitude/10000; // 10.000 meters allowed 
                    }

                    _url = Settings.GetValue("ShakerServiceUrl");

                    // Posted only while the key is missing. The callback stores whether the post
                    // succeeded, and once the key exists, even as false, the self info is not
                    // posted again.
                    if (!PelveDorProvider.Instance.PreferenceBag.ContainsKey("ShakerServiceSelfInfoStored"))
                    {
                        msg.Request.SendAsync("POST", "/selfinfo", JsonConvert.SerializeObject(Self), (suc, val) =>
                        {
                            PelveDorProvider.Instance.PreferenceBag["ShakerServiceSelfInfoStored"] = suc;
                        });
                    }

                    // The connection starts whether or not the self info has been stored.
                    StartConnection(_url);
                });
            });
        }

        private void StartConnection(string url)
        {
            // Parsed with the invariant culture, so the setting uses a dot as its decimal
            // separator, for example "1.5".
            var threshold = Convert.ToDouble(Settings.GetValue("ShakerServiceThreshold"), System.Globalization.CultureInfo.InvariantCulture);

            // Set up the detector for the first time
            MotionProcessingService.Instance.Initialize();

            // The trigger fires when value / threshold minus DEVIATION_FACTOR reaches 1. With a
            // threshold of 2 and a factor of 0.5, a value of 3 gives 1.5 - 0.5 = 1 and triggers,
            // while 2.8 gives 0.9 and does not.
            MotionProcessingService.ShakeTrigger = (interval, value) =>
            {
                var trigger = false;

                // While blocked or suspended, no shake is reported and TriggerValue keeps its last
                // value.
                if (_shakeBlocked || PelveDorProvider.Instance.Suspended)
                {
                    return trigger;
                }

                TriggerValue = Math.Max(0, (value / threshold) - MotionProcessingService.DEVIATION_FACTOR);

                if (_triggerValue >= 1)
                {
                    trigger = true;
                }

                return trigger;
            };

            // A detected shake goes straight to SendShake.
            MotionProcessingService.ShakeDetected = SendShake;

            // release the block  
            MotionProcessingService.AfterProcessedEnd = () =>
            {
                _shakeBlocked = false;
            };
            // restart polling
            MotionProcessingService.Instance.StartProcessingMotion();

            // HubUrl is set only here, after motion processing has started; SendShake and
            // ConfirmShake use it as their prefix.
            HubUrl = url;
        }

        /// <summary>
        /// Replaces the three callbacks with ones that do nothing, without stopping motion
        /// processing itself; StartConnection installs the real ones again.
        /// </summary>
        public void Shutdown()
        {
            MotionProcessingService.ShakeTrigger = (interval, value) => false;
            MotionProcessingService.ShakeDetected = delegate { };
            MotionProcessingService.AfterProcessedEnd = delegate { };
        }

        public void SendShake()
        {
            // The tap button is hidden and the progress animation starts before the request goes
            // out.
            DisplayMessage();

            // Blocks further triggers until AfterProcessedEnd clears the flag.
            _shakeBlocked = true;
            roundtrip = NetworkTimeProtocol.ComputeRoundtripDelay();

            var acc = PelveDorProvider.Instance.CurrentCoordinate;

            if (acc != null)
            {
                Self.Lng = acc.Coordinate.Longitude;
                Self.Lat = acc.Coordinate.Latitude;
                Self.GeoOffset = acc.Altitude/10000; // 10.000 meters allowed
            }


            new NetworkMessage(_url).UseRequest(req =>
                req.SendAsync("POST", HubUrl + "/shake", JsonConvert.SerializeObject(Self), (success, value) =>
                {
                    // Whatever the outcome, the signature images are hidden, the top page is
                    // popped and Suspended is cleared.
                    _applicationItem.View.GetImage("signatureLeft").Hidden = 
                    _applicationItem.View.GetImage("signatureRight").Hidden = true;

                    if (success)
                    {
                        ShakeResult(value);
                    }
                    else
                    {
                        // A failed post only clears IsTriggeringShake; no result is processed.
                        BaseApplicationBackground.IsTriggeringShake = false; 
                    }

                    UIManager.Pop(null); 
                    PelveDorProvider.Instance.Suspended = false;
                })
            );

            // ShakeSent does not depend on the reply's outcome.
            var sent = ShakeSent;
            if (sent != null) sent();
        }

        private void CompleteShake()
        {
            var handle = ShakeCompleted;
            if (handle != null) handle();
        }

        /// <summary>
        /// Strips the quotes around the JSON string reply, then passes the timestamp on with the
        /// arrival time.
        /// </summary>
        void UpdateServerOffset(DateTime synchSent, string value)
        {
            var selfTimestampString = value.Trim('"');
            var arrived = NetworkTimeProtocol.Across(synchSent, DateTime.UtcNow);
            NetworkTimeProtocol.CalculateOffsetInMilliseconds(selfTimestampString, arrived);
        }

        void ShakeResult(string value)
        {
            var candidates = JsonConvert.DeserializeObject<List<ShakeInfo>>(value);

            // The own entry and entries without an Id are dropped; a reply of [self, A, an entry
            // with null Id] leaves [A].
            candidates.RemoveAll(x => x.Id == Self.Id);
            candidates.RemoveAll(x => x.Id == null);

            // A non-empty list stops detection and raises ShakeReceived now or after the
            // animation. An empty list still goes to InvitationsReceived, which may navigate but
            // reports nothing.
            if (candidates.Count > 0)
            {
                HandleRequests(candidates);

                if (!animating)
                {
                    ExecuteDeferredUIAction(() =>
                    {
                        var handle = ShakeReceived;

                        if (handle != null)
                        {
                            handle(candidates);
                        }
                    });
                }
                else
                {
                    // Queued with +=, so several replies that arrive during one animation each run
                    // after it.
                    _afterAnimationActions += () =>
                    {
                        ExecuteDeferredUIAction(() =>
                        {
                            var handle = ShakeReceived;
                            if (handle != null) handle(candidates);
                        });
                    };                    
                }
            }
            else
            {
                InvitationsReceived(candidates);
            }

            // Set on both paths, right after the reply has been handed on.
            BaseApplicationBackground.IsShakeCompleted = true;
        }


        /// <summary>
        /// Stops shake detection while requests are handled and prepares _completeAction.
        /// </summary>
        void HandleRequests(IEnumerable<ShakeInfo> others)
        {
            Shutdown();

            _completeAction = () =>
            {
                ExecuteDeferredUIAction(() =>
                {
                    var handle = ShakeCompleted;
                    if (handle != null) handle();
                });
            }; 
        }

        public void ConfirmShake(ShakeInfo other)
        {
            // The stored list is read back, empty when the stored value is null or not a
            // List<ShakeInfo>. The answered request is removed by Id, and the list is written
            // back.
            var others = PelveDorProvider.Instance.PreferenceBag["ShakerServiceRequests"] as List<ShakeInfo> ?? new List<ShakeInfo>();
            if (others.Any())
            {
                others.RemoveAll(x => x.Id == other.Id);
            }

            PelveDorProvider.Instance.PreferenceBag["ShakerServiceRequests"] = others;

            // Exactly one of Confirm and Deny carries Self.Id: Confirmed true gives Confirm =
            // Self.Id, Deny = null and Attendee = other.Id.
            var str = JsonConvert.SerializeObject(new { Confirm = other.Confirmed ? Self.Id : null, Deny = !other.Confirmed ? Self.Id : null, Attendee = other.Id });

            // The location post goes first, and the confirm post runs from its callback whatever
            // the location result was.
            new NetworkMessage(_url).UseRequest(req =>
                req.SendAsync("POST", "/members/" + PelveDorProvider.Instance.DeviceId + "/location", JsonConvert.SerializeObject(new { Self.Lat, Self.Lng, Self.GeoOffset }), (sucl, vall) =>
                    req.SendAsync("POST", HubUrl + "/confirm", str, (success, value) =>
                    {
                        // Runs after the confirm reply, whether it succeeded or not.
                        ExecuteDeferredUIAction(() => ShakeConfirmCompleted(other, other.Confirmed), true);
                    }))
            );
        }

        void ShakeConfirmCompleted(ShakeInfo other, bool confirmed)
        {
            var handle = ShakeConfirmed;
            if (handle != null) handle(other);

            // Only a confirmed request closes the display, and it does so without popping the
            // page.
            if (confirmed) CloseDisplay(false);

            display = null;
        }

        private void UpdateSelfInfo()
        {
            // Nothing is sent before Startup has set _url.
            if (string.IsNullOrEmpty(_url)) return; 

            var acc = PelveDorProvider.Instance.CurrentCoordinate;

            if (acc != null)
            {
                Self.Lng = acc.Coordinate.Longitude;
                Self.Lat = acc.Coordinate.Latitude;
                Self.GeoOffset = acc.Altitude/10000; // 10.000 meters allowed
            }

            // send selfinfo new Location
            new NetworkMessage(_url).Request.SendAsync("POST", "/selfinfo", JsonConvert.SerializeObject(Self), (suc, val) =>
            {
                Debug.WriteLine("Self Updated: " + val + " " + suc); 
            });
        }

        /// <summary>
        /// With a web page open, the app navigates to the shaker's item and reports the requests
        /// one by one without adding them to Invitations; it filters them first when Self's
        /// position is known. Otherwise each request is reported and all of them are added.
        /// </summary>
        void InvitationsReceived(IEnumerable<ShakeInfo> others)
        {
            if (WebPageTask.IsAnyoneWebpageOpen)
            {
                UIManager.NavigateTo(_applicationItem.Id);

                var selfLat = Self.Lat;
                var selfLng = Self.Lng;
                var selfGeo = Self.GeoOffset;

                // Example: self at 10.00/20.00 with tolerance 0.25, and another at 10.30/20.10
                // with 0.10. Both differences are within 0.35, so the other passes if its
                // Roundtrip is under twice roundtrip. An item without a position, or with
                // tolerance 1000.0, always passes the distance test.
                if ((selfLat < 999999) && (selfLng < 999999) && (selfGeo < 1000.0))
                {
                    // filter for acceptable ones
                    others = from item in others
                             where ((item.Lat == 999999.0) && (item.Lng == 999999.0) ||
                                    (selfGeo == 1000.0) || (item.GeoOffset == 1000.0) || 
                                    (Math.Abs(item.Lat - selfLat) <= (selfGeo + item.GeoOffset)) &&
                                    (Math.Abs(item.Lng - selfLng) <= (selfGeo + item.GeoOffset)))
                            where item.Roundtrip < roundtrip * 2
                            select item;
                }

                foreach (var other in others)
                {
                    var shake = other;
                    // Each request is raised separately, as a one-item array.
                    ExecuteDeferredUIAction(() =>
                    {
                        var handle = ShakeReceived;
                        if (handle != null) handle(new[] { shake });
                    }, true);
                }

                return;
            }

            foreach (var other in others)
            {
                var shake = other;
                ExecuteDeferredUIAction(() =>
                {
                    var handle = ShakeReceived;
                    if (handle != null) handle(new[] { shake });
                }, true);
            }

            // KeepRequests compares by reference and by Id, so these same objects arriving through
            // ShakeReceived are not added a second time.
            Invitations.AddRange(others);
        }

        /// <summary>
        /// An empty id prunes the stored attendee list, moves the board on through
        /// MarkAttendeeAsMet, and saves the list. Any other id opens the AttendeeDetail page.
        /// </summary>
        private void OpenAttendee(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                // When no list comes back, an empty one is created and stored.
                var knownAttendees = PelveDorProvider.Instance.PreferenceBag.GetValue<List<CMSListContent>>("ShakerService_AttendeesStorage");
                if (knownAttendees == null)
                {
                    knownAttendees = new List<CMSListContent>();
                    PelveDorProvider.Instance.PreferenceBag["ShakerService_AttendeesStorage"] = knownAttendees;
                }

                MarkAttendeeAsMet(id, knownAttendees);

                PelveDorProvider.Instance.PreferenceBag["ShakerService_AttendeesStorage"] = knownAttendees;
            }
            else
            {
                ExecuteDeferredUIAction(() => UIManager.NavigateTo("AttendeeDetail"));
            }
        }

        private void MarkAttendeeAsMet(string id, List<CMSListContent> knownAttendees)
        {
            var found          = false;
            const string query = "deviceid \"{0}\"";

            // Entries whose ValidFrom lies more than 30 days back are dropped first. Each
            // ValidFrom must parse as a date, or this line throws.
            knownAttendees.RemoveAll(x => DateTime.Parse(x.ValidFrom) < DateTime.Now.Subtract(TimeSpan.FromDays(30)));

            if (!string.IsNullOrEmpty(id))
            {
                // The whole query is escaped as one data string, so id abc gives
                // q=deviceid%20%22abc%22.
                var endpoint = new NetworkMessage(_url + string.Format("/members?q={0}", Uri.EscapeDataString(string.Format(query, id))));
                endpoint.Request.SendAsync("GET", this, (sync, result) =>
                {
                    Newtonsoft.Json.Linq.JArray json      = null;
                    Newtonsoft.Json.Linq.JToken firstHit  = null;

                    // An unreadable reply leaves json null, and an empty array leaves it empty.
                    // Either way the list stays as it is and the display still closes.
                    try
                    {
                        json     = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JArray>(result);
                        firstHit = json[0];
                    }
                    catch (Exception e)
                    {
                    }

                    if (json != null && json.Count > 0)
                    {
                        var attendee = new CMSListContent
                        {
                            Name = (string)firstHit["name"],
                            ImageId = "http://graph.facebook.com/" + (string)firstHit["devicetype"] + "/picture?width=80&height=80",
                            Contact = string.Format("{0}/@/contact/{1}/{2}", Settings.GetValue("DefaultProviderUrl"), (string)firstHit["id"], (string)firstHit["identity"]),
                            ValidFrom = DateTime.Now.ToString("yyyy-MM-dd"),
                            ValidTo = DateTime.Now.ToString("yyyy-MM-dd")
                        };

                        // found is false here, so a new contact goes to the front. A known contact
                        // gets today's date as ValidFrom, which restarts its 30 days.
                        if (!knownAttendees.Any(a => a.Contact == attendee.Contact))
                        {
                            if (found == false)
                            {
                                knownAttendees.Insert(0, attendee);
                            }
                            else
                            {
                                knownAttendees.Add(attendee);
                            }
                        }
                        else
                        {
                            knownAttendees.First(a => a.Contact == attendee.Contact).ValidFrom = attendee.ValidTo;
                        }
                    }

                    // The display closes and the page pops after every reply, whether a member was
                    // found or not.
                    CloseDisplay(true);
                });
            }
            else
            {
                // With no id there is nothing to look up, so the board just moves to the next
                // entry.
                DataSource_GoNext(this, null);
            }
        }

        /// <summary>
        /// Hooks the view's buttons and the board's navigation events; each call adds the handlers
        /// again.
        /// </summary>
        private void WireEvents()
        {
            _applicationItem.View.GetButton("closeisclosedButton").TouchUpInside += (sender, e) => CloseIntroduction(sender, e);

            _applicationItem.View.GetButton("closeButton").TouchUpInside += delegate { CloseDisplay(true); };
            // Releasing outside the close button only clears displayOpen and leaves the list on
            // screen.
            _applicationItem.View.GetButton("closeButton").TouchUpOutside += delegate { displayOpen = false; };

            _applicationItem.View.GetButton("buttonTap").TouchUpInside +=
                delegate
                {
                    TriggerValue = 1;
                    MotionProcessingService.ShakeTrigger(0, 0);
                };


            _applicationItem.View.GetButton("allowButton").TouchUpInside += delegate
            {
                // The button's Tag holds the index in Invitations of the request shown.
                _invitationHandled(Invitations[(int)_applicationItem.View.GetButton("allowButton").Tag]);
                DataSource_GoNext(this, null); 
            };

            _applicationItem.View.GetButton("ignoreButton").TouchUpInside += delegate
            {
                // Ignoring raises ShakeConfirmed and _invitationHandled for the request. If
                // Invitations is then empty and the board page is open, _invitationsClosed gets
                // the list and the display closes without popping.
                var invitation = Invitations[(int)_applicationItem.View.GetButton("ignoreButton").Tag];
                ShakeConfirmed(invitation);
                _invitationHandled(invitation);

                if (Invitations.Count > 0)
                {
                    DataSource_GoNext(this, null); 
                }
                else if (_invitationsClosed != null && WebPageTask.IsBoardPageOpen)
                {
                    _invitationsClosed(Invitations);
                    displayOpen = false;
                    NavigationPage_Disappearing(this, null); 
                }
            };

   
            // Board navigation and preload each open the attendee that becomes current.
            var source = attendees;
            source.GoNext  += DataSource_GoNext;      
            source.GoPrev  += DataSource_GoPrev;
            source.Preload += DataSource_Preload;

            _applicationItem.View.GetButton("addattendeelistButton").TouchUpInside += delegate
            {  
                // Each id entered becomes a new board entry, stored under a fresh NOID- key.
                Find("facebook", id =>
                {
                    ExecuteDeferredUIAction(() =>
                    {
                        var content = new CMSListContent
                        {
                            Name  = "New Attendee",
                            ImageId = "http://graph.facebook.com/"+ id + "/picture",
                            Contact = string.Format("{0}/@/contact/{1}/{1}", 
                                    Settings.GetValue("DefaultProviderUrl"), id),
                            ValidFrom = DateTime.Now.ToString("yyyy-MM-dd"),
                            ValidTo = DateTime.Now.ToString("yyyy-MM-dd")
                        };

                        // Attendees added by hand are kept in their own dictionary, apart from the
                        // met attendees in ShakerService_AttendeesStorage.
                        var contents = !PelveDorProvider.Instance.PreferenceBag.ContainsKey("AttendeesAdded") ? new Dictionary<string, CMSListContent>() :
                                PelveDorProvider.Instance.PreferenceBag.GetValue<Dictionary<string, CMSListContent>>("AttendeesAdded");
                        // A new random key per entry, so the same id added twice is stored twice.
                        contents["NOID-" + Guid.NewGuid().ToString("N")] = content;
                        PelveDorProvider.Instance.PreferenceBag["AttendeesAdded"] = contents;
                        
                        source.ItemAdd(content);
                        // The settings hold the whole dictionary as JSON, replaced on every add.
                        Settings.Remove("AttendeesAdded");
                        Settings["AttendeesAdded"] = JsonConvert.SerializeObject(contents);
                    });             
                    }
                    , true
                );
            };
        }

        /// <summary>
        /// Asks the user for the id of a person at the provider (e.g. facebook); found gets the id
        /// entered. With ask unset nothing is asked and found does not run.
        /// </summary>
        private void Find(string provider, Action<string> found, bool ask)
        {
            if (!ask) return;
            ExecuteDeferredUIAction(() =>
            {
                var alert = UIAlertController.Create("Add attendee", "The " + provider + " id of the attendee", UIAlertControllerStyle.Alert);
                alert.AddTextField(field => field.Placeholder = provider + " id");
                alert.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, null));
                alert.AddAction(UIAlertAction.Create("Add", UIAlertActionStyle.Default, action =>
                {
                    var id = alert.TextFields[0].Text;
                    // Blank input is ignored and the id is trimmed, so " 123 " gives "123"; found
                    // runs from the alert button, after Find has returned.
                    if (!string.IsNullOrWhiteSpace(id))
                        found(id.Trim());
                }));
                MarkViewAndService();
                // Without an application controller the alert is not shown and found never runs.
                if (ApplicationController != null)
                    ApplicationController.PresentViewController(alert, true, null);
            });
        }

        private void ShowIntroduction()
        {
            // Already shown: nothing to do. Otherwise introOnScreen is set right after the
            // navigation is queued.
            if ((bool)PelveDorProvider.Instance.PreferenceBag["Shaker_IntroductionDisplayed"]) return;
            
            // CloseIntroduction clears the flag when the intro goes away.
            ExecuteDeferredUIAction(ShowIntroductionScreen);
            introOnScreen = true;
            return;
        }

      
        /// <summary>
        /// Marks the introduction as shown for good, so later ApplicationItem sets skip it, then
        /// pops the page.
        /// </summary>
        private void CloseIntroduction(object sender = null, EventArgs e = null)
        {
            PelveDorProvider.Instance.PreferenceBag["Shaker_IntroductionDisplayed"] = true;
            UIManager.Pop(null);
            introOnScreen = false;
        }

        /// <summary>
        /// Does nothing before an application item is set.
        /// </summary>
        internal void DisplayClosed()
        {
            if (_applicationItem == null) return;
            _applicationItem.View.GetLabel("buttonTapLabel").Hidden = true;
            _applicationItem.View.GetButton("buttonTap").Hidden = true;
        }

        void IShakerService.CloseIntroduction()
        {
            CloseIntroduction();
        }

        void ShowIntroductionScreen()
        {
            UIManager.NavigateTo("Welcome");
        }

        private void DisplayMessage()
        {
            _applicationItem.View.GetButton("buttonTap").Hidden = true;

            HideMessage();
            // 40000 ms becomes an AnimationDuration of 40 seconds in the overload below.
            DisplayMessage(40000); 
        }

        
        private void DisplayMessage(int timeout)
        {
            _applicationItem.View.GetButton("buttonTap").Hidden = true;
            _applicationItem.View.GetLabel("buttonTapLabel").Hidden = false;
            var progress = _applicationItem.View.GetImage("attendeerequestProgress");
            // With animation frames the label is emptied and the images show progress; without
            // frames it reads "Sending".
            _applicationItem.View.GetLabel("buttonTapLabel").Text = progress.AnimationImages != null && progress.AnimationImages.Length > 0 ? string.Empty : "Sending";
            progress.Hidden = false;
            progress.AnimationDuration = timeout / 1000.0;
            progress.StartAnimating();
        }

        private void HideMessage()
        {
            _applicationItem.View.GetImage("attendeerequestProgress").Hidden = true;
            _applicationItem.View.GetImage("attendeerequestProgress").StopAnimating();
            // DisplayMessage calls this before every send too, and then replaces the text;
            // CloseDisplay leaves it reading "Rejected".
            _applicationItem.View.GetLabel("buttonTapLabel").Text = "Rejected";
        }

        /// <summary>
        /// Skipped while suspended or while the display is already open. Otherwise it hides the
        /// info area, reloads the board from the stored attendees, grows the list over the whole
        /// view in one second, and sets displayOpen and Suspended.
        /// </summary>
        private void StartInvitationsScreen()
        {
            ExecuteDeferredUIAction(() =>
            {
                if (PelveDorProvider.Instance.Suspended) return;

                if (displayOpen)
                {
                }
                else
                {
                    _applicationItem.View.GetContainer("static_infoarea").Hidden = true;
                    attendees.Reload(PelveDorProvider.Instance.PreferenceBag.GetValue<List<CMSListContent>>("ShakerService_AttendeesStorage"));

                    // While this is set, ShakeResult queues ShakeReceived until the completion
                    // below runs.
                    animating = true;
                    UIView.Animate(1.0, () =>
                    {
                        // The list takes the whole screen of the shaker.
                        _applicationItem.View.GetContainer("attendeeListContainer").Frame = _applicationItem.View.Bounds;

                        if (Invitations.Count() > 1)
                        {
                            // With more than one invitation, the static board image is removed.
                            _applicationItem.View.GetImage("static_board").Image = null;
                        }
                    }, () =>
                    {
                        animating = false;
                        var after = _afterAnimationActions;
                        // Cleared before running, so actions queued during the run wait for the
                        // next animation.
                        _afterAnimationActions = null;
                        if (after != null) after();
                    });

                    displayOpen = true;
                    // Suspended blocks the shake trigger and this method; the reply to SendShake
                    // clears it.
                    PelveDorProvider.Instance.Suspended = true; 
                 }
            }, true);
        }

        #region LAYER EVENTS
        void NavigationPage_Disappearing(object sender, EventArgs e)
        {
            displayOpen = false;
            // Only a call from this service, or one with no sender, closes the display.
            if (sender == null || sender == this) CloseDisplay(false);
        }

        private void CloseDisplay(bool showBoard)
        {
            HideMessage();
            _applicationItem.View.GetContainer("attendeeListContainer").Hidden = true;
            if (showBoard) 
                UIManager.Pop(null); 
        }

        private void DataSource_GoPrev(object sender, EventArgs e)
        {
            attendees.SelectPrevious();
            // Contact has the form "<DefaultProviderUrl>/@/contact/<id>/<identity>"; removing the
            // prefix leaves "<id>/<identity>" for OpenAttendee.
            OpenAttendee(attendees.CurrentDataChild.Contact.Replace(
                string.Format("{0}/@/contact/", Settings.GetValue("DefaultProviderUrl")), string.Empty));
        }

        private void DataSource_GoNext(object sender, EventArgs e)
        {
            attendees.SelectNext();
            // Same as DataSource_GoPrev, one step forward.
            OpenAttendee(attendees.CurrentDataChild.Contact.Replace(
                string.Format("{0}/@/contact/", Settings.GetValue("DefaultProviderUrl")), string.Empty));
        }

        void DataSource_Preload(object sender, DataSourceLoadStatusEventArgs e)
        {
            // An empty board ignores the preload; otherwise the preloaded child becomes current
            // and is opened.
            if (!((BoardDataSource)sender).HasValues) return;
           
            ((BoardDataSource)sender).CurrentDataChildId = e.DataChildId;
            OpenAttendee(((BoardDataSource)sender).CurrentDataChild.Contact.Replace(
                string.Format("{0}/@/contact/", Settings.GetValue("DefaultProviderUrl")), string.Empty));
        }
        #endregion


        /// <summary>
        /// The request the user answers; null when none is picked.
        /// </summary>
        ShakeInfo currentShake;

        public void LoadList(int days, Action<List<ShakeInfo>> loaded)
        {
            // Hands over a copy, so the caller can change the list without touching Invitations.
            loaded(new List<ShakeInfo>(Invitations));
        }

        public void SetCurrentShake(string id)
        {
            // Null when no invitation has that id.
            currentShake = Invitations.FirstOrDefault(x => x.Id == id);
        }

        public void ConfirmResponse(string id)
        {
            var other = Invitations.FirstOrDefault(x => x.Id == id);
            // Unknown ids are ignored; otherwise Confirmed is set before ConfirmShake reads it.
            if (other == null)
                return;
            other.Confirmed = true;
            ConfirmShake(other);
        }

        public void CancelConfirm(string id)
        {
            var other = Invitations.FirstOrDefault(x => x.Id == id);
            if (other == null)
                return;
            other.Confirmed = false;
            ConfirmShake(other);
        }

        /// <summary>
        /// The requests the hub delivered are kept: in Invitations, which the list shows and the
        /// user answers, and in the stored requests that ConfirmShake takes them out of.
        /// </summary>
        void KeepRequests(IEnumerable<ShakeInfo> others)
        {
            var stored = PelveDorProvider.Instance.PreferenceBag.GetValue<List<ShakeInfo>>("ShakerServiceRequests") ?? new List<ShakeInfo>();
            foreach (var other in others)
            {
                // A request counts as already kept if it is the same object or has the same
                // non-null Id; entries without an Id are compared by reference only.
                if (!Invitations.Any(x => x == other || (x.Id != null && x.Id == other.Id)))
                    Invitations.Add(other);
                if (!stored.Any(x => x == other || (x.Id != null && x.Id == other.Id)))
                    stored.Add(other);
            }
            // Written back even when nothing was added.
            PelveDorProvider.Instance.PreferenceBag["ShakerServiceRequests"] = stored;
        }
    }
}
