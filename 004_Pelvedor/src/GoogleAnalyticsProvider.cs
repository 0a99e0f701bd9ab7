/*
 * Analytics provider that turns widget visits into query strings for a GAClient built from the UA
 * and HOST_NAME settings. EnterWidget formats a hit with Send and adds it to the client's packet
 * queue; each completed download takes one packet off. StartSession and StopSession open and close
 * a visit, which sets the timestamps used in each hit. Shutdown stores the client with
 * AnalyticsCache under the PROJECT_ID setting when that setting is present.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Foundation;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
    [PelvedorID("a538c4eb-0ec0-4889-8f4d-a9e85285a0c7","GoogleAnalytics")]
	partial class GoogleAnalyticsProvider:IAnalytics
	{
        GAClient ga;
        string SettingsKey;

		public void Setup(PropertyBag settings)
		{
			SettingsKey = settings.Get<string>("PROJECT_ID");

			ga = new GAClient(settings.Get<string>("UA"),
			                  settings.Get<string>("HOST_NAME"));
			ga.SessionCreated += HandleSessionCreated;
		}

		void SendInternal (string msg)
		{
			if(this.ga != null)
			ga.Send(msg);
		}

		void SaveState ()
		{
			if(!string.IsNullOrEmpty(this.SettingsKey))
			{
				AnalyticsCache.Put(SettingsKey, this.ga);
			}
		}

		public void Shutdown()
		{
			SaveState();
		}

		public void StartSession()
		{
			if(ga != null)
			     ga.Session();
		}

		public void StopSession()
		{
			if(ga != null)
				ga.Session(false);
		}

		public void EnterWidget(string pad)
		{
			SendInternal(pad);
		}

		public void LeaveWidget()
		{
			
		}

		void HandleSessionCreated(object s, EventArgs e)
		{
		}

		partial class GAClient
		{
			Random rnd;
			
			WebClient client;
			readonly string UACode;
			string _pagedomain;
			string _campaign;
			string _source;
			string _medium;
			int _visitorid;
			int _first_visit;
			int _prev_visit;
			int _this_visit;
			int _sessioncount;
			int _sessionstep;
			bool _usessl;
			int sessionTimeout;
			int hits;

			Queue<string> packets;

			public string PageDomain{ set{ _pagedomain = value; } }
			public string Campaign {set { _campaign = value; }}
			public string Source {set { _source = value; }}
			public string Medium {set { _medium = value; }}
			public int VisitorID {set { _visitorid = value; }}
			public int FirstVisit {set { _first_visit = value; }}
			public int PrevVisit {set { _prev_visit = value; }}
			public int ThisVisit {set { _this_visit = value; }}
			
			public int SessionCount { set {
					this._sessioncount = value; }}
			
			internal int SessionStep {set { _sessionstep = value; }}
			
			public GAClient(string trackingcode, string pagedomain)
            {
				UACode = trackingcode;
				// Seeded from the current UTC second, a value from 0 to 59; it feeds only the
				// random utmn value of each hit.
				rnd = new System.Random (DateTime.UtcNow.Second);
				packets = new Queue<string>();
				this.PageDomain = pagedomain;
				this.Campaign = "";
				this.Source = "";
				this.Medium = "";
				// -1 marks the visit times and step as unset; SessionCount starts at 1, so the
				// first Session() makes it 2.
				this.VisitorID = -1;
				this.FirstVisit = -1;
				this.PrevVisit = -1;
				this.ThisVisit = -1;
				this.SessionCount = 1;
				this.SessionStep = -1;
				this.hits = 0;
			}

			public bool UseSSL{ set { _usessl = value; } }
			/// <summary>
			/// Hash of the page domain, 1 when the domain is empty. Characters are folded from last
			/// to first: shift the running value by 6 within 28 bits, add the character and the
			/// character shifted by 14, then xor bits 21 to 27 back into the low bits. For the
			/// domain a: 0 + 97 + 1589248 = 1589345, whose bits 21 to 27 are clear, so the hash is
			/// 1589345.
			/// </summary>
			int DomainHash { get {
					int hash = 1;
					if(!string.IsNullOrEmpty(this._pagedomain))
					{
						hash = 0;
						var chars = this._pagedomain.ToCharArray();
						for(int i = this._pagedomain.Length - 1; i >= 0; i--)
						{
							var Char = (int)chars[i];
							hash = ((hash<<6)&0xfffffff)+Char+(Char<<14);
							var x = hash&0xfe00000;
							if(x!=0) hash = (hash^(x>>21));
						}
						
					}
					return hash;
					
				} }
			
			public void PageHit(string page)
			{
				this.Track(UACode, _pagedomain, page);
			}
			
			public event EventHandler SessionCreated;
			
			public void Send(string page)
			{
				// The document id is the page's file name without extension, so menu/home.html
				// gives home.
				var ID = System.IO.Path.GetFileNameWithoutExtension(page);
				// Visit start in Unix seconds, or -1 until Session(true) has run; it is repeated
				// in the cookie values of utmcc.
				var seconds = this._this_visit;
				hits++;
				System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
				// SessionCreated is raised on every Send, not only when a session starts.
				if (SessionCreated != null)
					SessionCreated(this, EventArgs.Empty);
				sb.Append("?utmdid="+ID);
				if(!string.IsNullOrEmpty (this._source))sb.Append("&utmr=" + _source);
				sb.Append("&utmpn=" + page);
				sb.Append("&utmcn=1");
				sb.AppendFormat("&utmn={0}", rnd.Next(Int32.MaxValue));
				sb.Append("&utmdt=GOOLE%20PHONEGAP%20DIRECT ");
				sb.Append("&utmhid=" + System.Environment.MachineName);
				sb.Append("&utmhn=" + System.Environment.MachineName);
				sb.Append("&utmul=nl-NL");
				sb.Append("&utmwv=1");
				sb.Append("&utme=LOCALHOST%20SPLASH" + page);
				sb.Append("&utmcs=UTF-8");
				sb.Append ("&utmip=127.127.127.127");
				sb.Append("&utmht=" + DateTime.Now.ToMilliSecondTimestamp());
				sb.Append("&utmac=" + UACode);
				sb.Append("&utmn=36895191");
				sb.Append("&utmcc=__utma%3 Database.0.1.0.98399087.134603183" + DomainHash + "." + seconds + "." + seconds + "." + seconds + ".3%3B%2B__utmz%3A134603183" + DomainHash + "." + seconds + ".1.1.utmcsr%3D" + _pagedomain + "%7Cutmccn%3D(referral)%7Cutmcmd%3Dreferral%7Cutmcct%3D%2Finstallation.html%3Bsource%3D" + this._source + "%3B");

				packets.Enqueue(sb.ToString());
			}

			internal void HandleDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
			{
				packets.Dequeue();
				
			}

			/// <summary>
			/// Starts a visit (the session count and the visit's time move on) or ends it.
			/// </summary>
			public void Session(bool start = true)
			{
				if (start)
				{
					// Starting a visit moves the current time to the previous visit and stamps now
					// in Unix seconds. It sets the first visit once, counts the session and resets
					// the step to 0. Stopping only sets the step to -1.
					_prev_visit = _this_visit;
					_this_visit = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
					if (_first_visit < 0)
						_first_visit = _this_visit;
					_sessioncount++;
					_sessionstep = 0;
				}
				else
				{
					_sessionstep = -1;
				}
			}

			/// <summary>
			/// A page hit of the tracking code on the domain: queued to be sent.
			/// </summary>
			public void Track(string trackingcode, string pagedomain, string page)
			{
				// The step counts hits within the visit: 0 after Session(), 1 after the first
				// Track.
				_sessionstep++;
				Send(page);
			}
		}
	}
}
