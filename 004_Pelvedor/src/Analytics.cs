/*
 * Records how the application in front is used into one in-memory DataTable of rows (session
 * starts, item enters and leaves, single events) and turns it, with device and application
 * details, into JSON files in the cache's Usage folder that are posted to the deployment's usage
 * server. The static entry points Mark, Pause, ResumeAll and TraceEvent act through the instance
 * in Current, which Setup assigns. Mark feeds Add, which keeps a stack of visited items and
 * appends rows. Flush writes the rows added since the last flush as XML plus a .json twin and adds
 * the twin's name to pendingUploads; PulseUploader drains that list on the timer NewSession
 * starts. On entering the background, the saved XML name can go to usage.csv, and the next
 * constructor reads it back into the table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Diagnostics;
using Pelvedor.Services;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace Pelvedor
{
	partial class Analytics
	{
		/// <summary>
		/// The usage table read by SaveContent, AddAtomic, Flush and Json. It is created on first
		/// use or by Setup, and Flush's second path replaces it; SaveContent and Flush take
		/// TableLock around it.
		/// </summary>
		DataTable dt;
		/// <summary>
		/// Row number of the latest "session" row, as SaveContent returns it.
		/// </summary>
		int sessionId;

		object TableLock = new object();

		/// <summary>
		/// Built once, by the first NewSession, from maxUploadInterval and a delegate that calls
		/// PulseUploader.
		/// </summary>
		PulseTimer uploadTask;
		/// <summary>
		/// UploadLock guards pendingUploads in SaveContent, QueueUpload and PulseUploader. The list
		/// holds bare file names relative to StoragePath, oldest first.
		/// </summary>
		static object UploadLock = new object();
		static List<string> pendingUploads = new List<string>();
		/// <summary>
		/// Upload tally, allocated on the first server answer: [0] counts answers, [1] adds up JSON
		/// lengths.
		/// </summary>
		static int[] stats = null;


		/// <summary>
		/// The instance the static members act through; null until Setup runs, so IsRunning is
		/// false before that.
		/// </summary>
		static Analytics Current;
		string UsagePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Path.Combine(StoragePath, "usage.csv"); }
		}


		/// <summary>
		/// Stack of visited items, the one in front on top. Each entry's LastSeen is written in
		/// UTC.
		/// </summary>
		Stack<UsageInfo> usage = new Stack<UsageInfo>();


		/// <summary>
		/// Timed entries per category, each list matched by DurationInfo.Key. StartItem adds
		/// entries, PauseItem and ResumeItem move LastSeen, and StopItem totals an entry and
		/// removes it.
		/// </summary>
		Dictionary<string, List<DurationInfo>> stacks = new Dictionary<string, List<DurationInfo>>();

		/// <summary>
		/// A timed entry. LastSeen is stored as whole seconds since the start of 2000 in an int, so
		/// fractions of a second are dropped.
		/// </summary>
		class DurationInfo
		{
			int lastseen;
			string extra;
			string info;
			bool isclick;
			public Guid ApplicationItemId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]
			set; }

			public int TimeSpent { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

			public string Info
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.info = value;
				}
			}

			public string Key { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

			public DateTime LastSeen
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// Example: lastseen 90061 gives one day, one hour, one minute and one second
					// past the start of 2000.
					return new DateTime(2000, 1, 1).AddSeconds(lastseen);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					// The cast truncates: 10.9 seconds past the base is stored as 10. A time
					// before 2000 gives a negative count.
					lastseen = (int)(value - new DateTime(2000, 1, 1)).TotalSeconds;
				}
			}

			public bool IsClick
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.isclick = value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal DurationInfo(string key, Guid? appitem)
				: this(key)
			{
				// A null item is stored as Guid.Empty.
				ApplicationItemId = appitem.GetValueOrDefault();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal DurationInfo(string key)
			{
				this.Key = key;
			}
		}

		/// <summary>
		/// One entry on the usage stack. When it was entered by a click, LocalAppItemId holds the
		/// source item, and LeaveItem reports that id in place of the item's own.
		/// </summary>
		class UsageInfo
		{
			public Guid ApplicationItemId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]
			set; }

			public Guid LocalAppItemId { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

			public int TimeSpent { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }

			int lastseen;
			bool isclick;
			public DateTime LastSeen
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return new DateTime(2000, 1, 1).AddSeconds(this.lastseen);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.lastseen = (int)(value - new DateTime(2000, 1, 1)).TotalSeconds;
				}
			}

			public bool IsClick
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return isclick; }
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { isclick = value; }
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public UsageInfo(Guid? appitem)
			{
				ApplicationItemId = appitem.GetValueOrDefault();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public UsageInfo(Guid appitem)
			{
				ApplicationItemId = appitem;
			}
		}

		/// <summary>
		/// Highest row number already written. Flush writes only the rows whose time column is
		/// above it.
		/// </summary>
		int lastFlushed;

		/// <summary>
		/// Path NewLogFile chose for this session; NewSession hands the previous path to
		/// externals.SendLog.
		/// </summary>
		string currentlog;
		ExternalAnalytics externals;

		/// <summary>
		/// Looked up through the service locator on every access, not cached.
		/// </summary>
		static IApplicationService applicationService { get { return IoC.ServiceLocator.Get<IApplicationService>(); } }

		/// <summary>
		/// Set through TimeOffsetServer; NewSession clears it to 0.
		/// </summary>
		long timeOffset;

		// Items whose first view forced a flush.
		static HashSet<Guid> ViewUsed = new HashSet<Guid>();

		// Seconds of one stretch of use that are counted at most.
		const int MaxIdleTime = 300;

		static readonly TimeSpan maxUploadInterval = TimeSpan.FromMinutes(5);

		// A device signs on once per run unless oneshot asks for every session.
		bool oneshot;
		/// <summary>
		/// Static, so once ActivateUplink succeeds, later sessions in the same run skip it unless
		/// oneshot is set.
		/// </summary>
		static bool done;

		// The saved table whose upload is still queued (its .json twin).
		string savedFile;

		ApplicationInfo applicationInfo;
		string name;
		string bundleIdentifier;
		int version;
		string tag;
		AnalyticsMode mode;
		string server;
		string environment;
		Guid serverId;
		string oSVersion;

		public int FlushInterval { get; set; }

		public string UsageInformation { get; set; }

		/// <summary>
		/// Pause sets this to false and ResumeAll sets it to true.
		/// </summary>
		public bool UserActive { get; set; }

		public string Name { get { return name; } }

		public ApplicationInfo ApplicationInfo { get { return applicationInfo; } }

		public string BundleIdentifier { get { return bundleIdentifier; } }

		public int Version { get { return version; } }

		public string Tag { get { return tag; } }

		public AnalyticsMode Mode { get { return mode; } }

		public string OSVersion { get { return oSVersion; } }

		public string Platform { get; set; }

		public string Server { get { return server; } }

		public string Environment { get { return environment; } }

		public string Client { get; set; }

		/// <summary>
		/// Reset by NewSession; SessionTime counts from it.
		/// </summary>
		public DateTime StartDateTime { get; set; } = DateTime.Now;

		// Seconds since the session started.
		public int SessionTime
		{
			// Truncates: a start at 10:00:00 read at 10:01:30.7 gives 90.
			get { return (int)(DateTime.Now - StartDateTime).TotalSeconds; }
		}

		// Analytics follow the switch the last deployment gave the application.
		static AnalyticsMode DefaultMode
		{
			// This getter yields only Local or None.
			get { return ContextService.Context.AnalyticsEnabled ? AnalyticsMode.Local : AnalyticsMode.None; }
		}

		// The folder the usage tables, upload files and logs are kept in.
		static string StoragePath
		{
			get
			{
				var path = Path.Combine(ContextService.Context.CacheLocation, "Usage");
				// CreateDirectory does nothing when the folder already exists, so every access may
				// call it.
				Directory.CreateDirectory(path);
				return path;
			}
		}

		static ApplicationInfo CurrentApplication
		{
			get { return ContextService.Context.GetApplicationOrNull(); }
		}

		static Guid CurrentItemId
		{
			get
			{
				var service = applicationService as ApplicationService;
				// Guid.Empty when the service is not an ApplicationService or has no current item;
				// Mark and QueueUpload do nothing on Empty.
				return service != null && service.CurrentApplicationItem != null ? service.CurrentApplicationItem.Id : Guid.Empty;
			}
		}

		// The root item of the application in front.
		static Guid LocalApplicationItemId
		{
			get
			{
				var app = CurrentApplication;
				return app != null && app.VisualRoot != null ? app.VisualRoot.Id : Guid.Empty;
			}
		}

		static string DeviceId
		{
			get
			{
				var id = UIKit.UIDevice.CurrentDevice.IdentifierForVendor;
				// A null vendor identifier gives an empty string, so Client and DeviceId are never
				// null.
				return id != null ? id.AsString() : string.Empty;
			}
		}

		// A timing is in range when the clock did not go back and the seconds fit TimeSpent.
		[MethodImpl(MethodImplOptions.NoInlining)]
		static bool ValidTiming(DateTime lastSeen)
		{
			// Example: a lastSeen ten seconds in the future gives -10, which is out of range.
			var seconds = (DateTime.Now - lastSeen).TotalSeconds;
			return seconds >= 0 && seconds < int.MaxValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DataTable AnalyticsSchema()
		{
			// Column order matters: AddAtomic passes values by position for date through zoom and
			// leaves time and content to the defaults.
			var table = new DataTable("usage");
			table.Columns.Add("date", typeof(DateTime));
			table.Columns.Add("sessiontime", typeof(int));
			table.Columns.Add("actiongroup", typeof(byte));
			table.Columns.Add("action", typeof(byte));
			table.Columns.Add("guid", typeof(Guid));
			table.Columns.Add("widget", typeof(Guid));
			table.Columns.Add("kv", typeof(string));
			table.Columns.Add("extra", typeof(string));
			table.Columns.Add("time_spent", typeof(int));
			table.Columns.Add("isclick", typeof(bool));
			table.Columns.Add("zoom", typeof(double));
			// The row number: rows with a time above the count at the last flush are new.
			var time = table.Columns.Add("time", typeof(int));
			// The first row gets 1 and each later row one more. After three rows lastFlushed is 3,
			// so the fourth row, with time 4, passes the filter "time > 3".
			time.AutoIncrement = true;
			time.AutoIncrementSeed = 1;
			time.AutoIncrementStep = 1;
			table.Columns.Add("content", typeof(string));
			return table;
		}

		// Adds a row of the given kind with the named values; returns its row number.
		[MethodImpl(MethodImplOptions.NoInlining)]
		int SaveContent(string content, params KeyValuePair<string, object>[] values)
		{
			// Taken because NewSession runs on a pool thread while the UI adds rows.
			lock (TableLock)
			{
				if (dt == null)
					dt = AnalyticsSchema();
				var row = dt.NewRow();
				row["date"] = DateTime.Now;
				row["sessiontime"] = SessionTime;
				row["content"] = content;
				foreach (var value in values)
					row[value.Key] = value.Value ?? DBNull.Value;
				dt.Rows.Add(row);
				// The auto-increment has filled time by the time the row is added, so this is the
				// new row's number.
				return (int)row["time"];
			}
		}

		// Keeps the table for a replay and queues the usage for upload under the same name.
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SaveContent(DataTable table, Action<string> saved, string json)
		{
			// A fresh name for every save. The XML carries its schema so that ReadXml in the
			// constructor can rebuild the columns, and the .json twin is the upload body.
			var name = "usage" + Guid.NewGuid();
			table.WriteXml(Path.Combine(StoragePath, name + ".xml"), XmlWriteMode.WriteSchema);
			File.WriteAllText(Path.Combine(StoragePath, name + ".json"), json);
			lock (Analytics.UploadLock)
				Analytics.pendingUploads.Add(name + ".json");
			// The callback gets the XML name; Flush passes WriteSaveInfo, which keeps it as
			// savedFile.
			saved(name + ".xml");
		}

		// Only the newest saved table is kept; each upload carries all rows.
		[MethodImpl(MethodImplOptions.NoInlining)]
		void WriteSaveInfo(string file)
		{
			var old = savedFile;
			savedFile = file;
			// Only the previous XML is deleted; its .json twin stays in pendingUploads.
			if (old != null && old != file)
				File.Delete(Path.Combine(StoragePath, old));
		}

		// When the app goes to the background, record hands over the saved table whose upload
		// is still queued.
		[MethodImpl(MethodImplOptions.NoInlining)]
		void GetMissing(string json, Action<string> record)
		{
			// Json is null when there is no application or no Current, and then no background
			// handler is ever added for this instance.
			if (json == null)
				return;
			// The handler stays subscribed for as long as the context raises the signal.
			ContextService.Context.CustomSignal += delegate(Signals signal)
			{
				var file = savedFile;
				if (signal != Signals.ApplicationDidEnterBackground || file == null)
					return;
				// A .json twin that still exists means its upload has not been answered yet;
				// record gets the XML name.
				if (File.Exists(Path.Combine(StoragePath, Path.ChangeExtension(file, ".json"))))
					record(file);
			};
		}

		// Posts usage to the usage server of the last deployment on the thread pool; done gets the
		// server's answer. Without a server or on failure nothing is called and the file stays queued.
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void PostActions(string application, bool developer, string content, Action<string> done)
		{
			var url = ContextService.Context.ApplicationUsageUrl;
			if (string.IsNullOrEmpty(url))
				return;
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					using (var client = new System.Net.WebClient())
					{
						client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/json";
						// Example: a base URL ending in "/" loses the slash and gets
						// "/actions?application=A%20B&developer=True", since bool formats as True
						// or False.
						var status = client.UploadString(url.TrimEnd('/') + "/actions?application=" + Uri.EscapeDataString(application ?? "") + "&developer=" + developer, content);
						// done runs on the pool thread inside the try, so an exception it throws
						// is caught and logged below.
						done(status);
					}
				}
				catch (Exception exc)
				{
					Debug.WriteLine(exc);
				}
			});
		}

		// Signs the device on with the usage server; true once the server took it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		static bool ActivateUplink(string application, string device)
		{
			var url = ContextService.Context.ApplicationUsageUrl;
			if (string.IsNullOrEmpty(url))
				return false;
			try
			{
				using (var client = new System.Net.WebClient())
					client.UploadString(url.TrimEnd('/') + "/activate?application=" + Uri.EscapeDataString(application ?? "") + "&device=" + Uri.EscapeDataString(device ?? ""), string.Empty);
				return true;
			}
			catch (Exception exc)
			{
				Debug.WriteLine(exc);
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static int OnDeviceLanguageCount()
		{
			var service = applicationService;
			if (service == null)
				return 0;
			// Counts distinct default languages among installed applications that are not deleted.
			return service.InstalledApplications.Values.Where(a => !a.IsDeleted).Select(a => a.DefaultLanguage).Distinct().Count();
		}

		// Files of the installation with one of the extensions.
		[MethodImpl(MethodImplOptions.NoInlining)]
		static int OnDeviceFileCount(params string[] extensions)
		{
			var path = ContextService.Context.InstallationPath;
			if (!Directory.Exists(path))
				return 0;
			return Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories)
				.Count(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
		}

		// An event a screen reports: what happened, the reporting class, the event and its details.
		// Dropped while analytics are off or not set up.
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void TraceEvent(string description, string source, string name, Foundation.NSDictionary details = null)
		{
			var a = Current;
			if (DefaultMode == AnalyticsMode.None || a == null)
				return;
			// The row holds the event name in kv and "source: description" in extra; any details
			// are appended through the dictionary's ToString.
			a.AddAtomic((byte)Actions.Unknown, (byte)ActionGroups.Functionality, CurrentItemId, null, name,
			            source + ": " + description + (details != null ? " " + details : ""));
		}

		/// <summary>
		/// Gets or creates the entry for key in category and sets its LastSeen to now. An existing
		/// entry keeps its TimeSpent, and create lets the caller supply the new instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartItem(string category, string key, Guid? ApplicationItemId = null, Func<DurationInfo> create = null)
		{
			List<DurationInfo> ds;

			if (!stacks.TryGetValue(category, out ds))
			{
				// The dictionary itself is read and written outside any lock; the lock below
				// covers only the category's list.
				stacks[category] = ds = new List<DurationInfo>();
			}

			lock (ds)
			{
				var d = ds.FirstOrDefault(x => x.Key == key);
				if (d == null)
				{
					if (create != null)
						d = create();
					else
						d = new DurationInfo(key, ApplicationItemId);
					ds.Add(d);
				}

				d.LastSeen = DateTime.Now;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void PauseItem(string category, string key, Action<DurationInfo> pausing = null)
		{
			List<DurationInfo> ds;

			if (!stacks.TryGetValue(category, out ds))
				return;

			lock (ds)
			{
				var d = ds.FirstOrDefault(x => x.Key == key);
				if (d == null)
				{
					return;
				}

				// Adds the whole seconds since LastSeen, then resets LastSeen so that a later
				// pause or stop does not count the same stretch twice. Example: LastSeen 10:00:00,
				// now 10:00:45 adds 45.
				d.TimeSpent += (int)(DateTime.Now - d.LastSeen).TotalSeconds;
				if (pausing != null)
					pausing(d);
				d.LastSeen = DateTime.Now;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ResumeItem(string category, string key, Action<DurationInfo> resuming = null)
		{
			List<DurationInfo> ds;

			if (!stacks.TryGetValue(category, out ds))
				return;

			lock (ds)
			{
				var d = ds.FirstOrDefault(x => x.Key == key);
				if (d == null)
				{
					return;
				}
				// Resetting LastSeen keeps the paused time out of the next PauseItem or StopItem.
				d.LastSeen = DateTime.Now;
				if (resuming != null)
					resuming(d);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StopItem(string category, string key, Action<DurationInfo> close = null)
		{
			List<DurationInfo> ds;

			if (!stacks.TryGetValue(category, out ds))
				return;

			lock (ds)
			{
				var d = ds.FirstOrDefault(x => x.Key == key);
				if (d == null)
				{
					return;
				}

				if (!ValidTiming(d.LastSeen))
				{
					Debug.WriteLine("closing {0} {1} {2}", category, key, DateTime.Now - d.LastSeen);
					// When the clock has gone back or the gap overflows int, TimeSpent is set to
					// int.MaxValue before close sees the entry.
					d.TimeSpent = int.MaxValue;
				}
				else
				{
					d.TimeSpent += (int)(DateTime.Now - d.LastSeen).TotalSeconds;
				}
				if (close != null)
					close(d);
				// Removed, so a later StartItem with the same key starts again from zero.
				ds.Remove(d);
			}
		}

		public long TimeOffsetServer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { timeOffset = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Analytics()
		{
			FlushInterval = 10;

			// The first "session" row; SaveContent creates dt on the way if needed.
			sessionId = SaveContent("session");
			this.externals = new ExternalAnalytics(this);

			// The lock on the shared "ApplicationItemChanged" object keeps this subscription from
			// overlapping with other code that takes the same object.
			lock (ContextService.Context.GetDataBaseObject("ApplicationItemChanged"))
				if (applicationService is ApplicationService service)
					service.CurrentApplicationItemChanged += HandleApplicationItemChanged;

			if (File.Exists(UsagePath))
			{
				Debug.TraceFormat("Usage detected {0}", UsagePath);
				try
				{
					if (DefaultMode != AnalyticsMode.None)
					{
						// usage.csv holds a JSON object whose id names the application and whose
						// data names the saved XML file.
						var content = JObject.Parse(File.ReadAllText(UsagePath));
						var appid = (string)content["id"];
						var file = (string)content["data"];
						{
							ApplicationInfo info;
							// Only an installed application leads to a replay and the removal of
							// usage.csv. An unknown id leaves the file for a later run, and any
							// exception is logged with the file kept.
							if (applicationService.InstalledApplications.TryGetValue(appid, out info))
							{
								Setup(info);
								Debug.TraceFormat("Usage replayed on {0} with {1} bytes", appid, file.Length);
								dt.ReadXml(Path.Combine(StoragePath, file));
								File.Delete(UsagePath);
							}
						}
					}
				}
				catch (Exception exc)
				{
					Debug.WriteLine(exc);
				}
			}
			// Without a replay, usage is kept for the application in front.
			if (Current == null && CurrentApplication != null)
				Setup(CurrentApplication);
			// On entering the background while the mode is on, usage.csv records the drawing
			// number and the saved table's name for the next constructor to replay; with the mode
			// off, any such file is removed.
			GetMissing(this.Json, delegate(string content)
			{
				if (this.Json == content)
					return;
				if (DefaultMode != AnalyticsMode.None)
				{
					Debug.TraceFormat("Usage recorded to UsagePath", this.Json.Length, UsagePath);

					File.WriteAllText(UsagePath, new JObject { { "id", ContextService.Context.DrawingNumber }, { "data", content } }.ToString());
				}
				else
				{
					Debug.TraceFormat("Removed UsagePath", this.Json.Length, UsagePath);
					File.Delete(UsagePath);
				}
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleApplicationItemChanged(object sender, ApplicationItemChangedEventArgs e)
		{
			// Acts only on a real move between two different items.
			if (e.OldApplicationItem != null && e.NewApplicationItem != null && e.NewApplicationItem.Id != e.OldApplicationItem.Id)
			{
				var newApplicationItem = e.NewApplicationItem;
				var item = e.OldApplicationItem;
				lock (ViewUsed)
				{
					// Leaving a Media, Single or Section item for an item that has a parent forces
					// one flush per left item for the whole run, since ViewUsed is static. A
					// ParentID of null, "" or "NULL" never flushes.
					if (item.Type == "Media" || item.Type == "Single" || item.Type == "Section")
						switch (newApplicationItem.ParentID?.ToString())
						{
							case null:
							case "":
							case "NULL":
								break;
							default:
								if (ViewUsed.Add(item.Id))
									Flush(true);
								break;
						}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UploadPending()
		{
			if (CurrentApplication != null && this.Json != null)
			{
				var json = this.Json;

				// All queued files but the newest are deleted from disk without being posted.
				while (pendingUploads.Count > 1)
				{
					var file = pendingUploads [0];
					pendingUploads.RemoveAt(0);
					File.Delete(Path.Combine(StoragePath, file));
				}

				foreach (var file in pendingUploads)
				{
					Debug.WriteLine("uploading {0}", Path.Combine(StoragePath, file));
					// The developer flag is true when ApplicationIdentification equals
					// DrawingNumber.
					PostActions(ContextService.Context.DrawingNumber, (ContextService.Context.ApplicationIdentification == ContextService.Context.DrawingNumber), File.ReadAllText(Path.Combine(StoragePath, file)), delegate(string status)
					{
						Debug.WriteLine("uploaded {0} {1}", file, status);
						try
						{
							// On an answer the tally grows, the file is deleted and its name
							// dropped. Without an answer the name stays listed and the next pulse
							// posts it again.
							if (stats == null)
								stats = new int[2];
							stats [0] += 1;
							// Adds the length of the JSON read at pulse time, not the length of
							// the file sent.
							stats [1] += json.Length;
							Debug.WriteLine("Usage send {0}# {1:n0}o", stats [0], stats [1]);

							File.Delete(Path.Combine(StoragePath, file));
							pendingUploads.Remove(file);
						}
						catch(Exception exc)
						{
							Debug.WriteLine(exc);
						}
					});
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void QueueUpload(string drawingno)
		{
			// Nothing is queued while no item is current.
			if (CurrentItemId == Guid.Empty)
				return;
			if (CurrentApplication != null && this.Json != null)
			{
				// A bare GUID name, unlike Flush's "usage" prefix; UploadPending drains both kinds
				// the same way.
				var file = Guid.NewGuid() + ".json";
				File.WriteAllText(Path.Combine(StoragePath, file), this.Json);
				lock (Analytics.UploadLock)
					Analytics.pendingUploads.Add(file);

				Debug.WriteLine("queued {0}", file);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void PulseUploader()
		{
			lock (Analytics.UploadLock)
				UploadPending();

			// After the uploads, the registered external providers handle their queued events.
			this.externals.ProcessEvents();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PauseUserInterface()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResumeUserInterface()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NewSession()
		{
			// Usage and the content item are paused before the flush, so their time is written
			// into the old session. This runs on the thread pool; the lock keeps the UI's marks
			// off the usage stack meanwhile.
			lock (usage) PauseUsage();
			PauseItem("InAppContent", CurrentItemId.ToString());

			Flush(true);
			Debug.WriteLine("************ Beginning new Session");
			// On success Flush already set this; it also covers a failed flush, so the old
			// session's rows are not written again.
			this.lastFlushed = dt.Rows.Count;
			StartDateTime = DateTime.Now;
			sessionId = SaveContent("session");
			// Only the first session creates the timer; later sessions reuse it.
			if (uploadTask == null)
				uploadTask = new PulseTimer(Analytics.maxUploadInterval, delegate
				{
					PulseUploader();
				});

			// prepare to close current log
			var oldlog = currentlog;
			// open new log
			NewLogFile();

			//new devices sign on with this call
			if (this.oneshot || !done)
				done = ActivateUplink(ContextService.Context.DrawingNumber, DeviceId);

			TimeOffsetServer = 0;
			// send old log off for good
			ThreadPool.QueueUserWorkItem(delegate
			{
				Debug.WriteLine(oldlog);
				if (oldlog == null)
					return;
				this.externals.SendLog(oldlog);
			});

			lock (usage) ResumeUsage();
			ResumeItem("InAppContent", CurrentItemId.ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NewLogFile()
		{
			// The hh format is a 12-hour clock, so morning and evening runs can share a timestamp
			// part. The session time is appended to the name.
			currentlog = Path.Combine(StoragePath, string.Format("NorneFen_{0:yyyyMMdd-hhmmss}_{1}.log", DateTime.Now, SessionTime));
			Debug.WriteLine("Opening new logfile {0}", currentlog);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Flush(bool force = false)
		{
			Debug.WriteLine("\t-- flush {0} --", dt.Rows.Count);
			lock (TableLock)
			{
				// Json is null without an application or Current, and then only the second path
				// below runs.
				if (Json != null)
				{
					try
					{
						var view = new DataView(this.dt)
						{
							RowFilter = "time > " + lastFlushed
						};

						var saved = view.ToTable();

						var watch = Stopwatch.StartNew();
						var name = "temp" + Guid.NewGuid() + ".csv";

						saved.WriteXml(Path.Combine(StoragePath, name), XmlWriteMode.WriteSchema);
						Debug.WriteLine("Writing {0} {1} rows in {2} msec", name, saved.Rows.Count, watch.ElapsedMilliseconds);

						// Set before SaveContent, so an exception there drops into the second path
						// with lastFlushed already advanced.
						lastFlushed = this.dt.Rows.Count;

						SaveContent(saved, this.WriteSaveInfo, this.Json);
						return;
					}
					catch (Exception exc)
					{
						Debug.WriteLine(exc);
					}
				}
				// Merge copies columns and rows, and Clear then leaves an empty table with the
				// same columns.
				var dt = new DataTable();
				dt.Merge(this.dt);
				dt.Rows.Clear();
				if (dt.GetChanges() != null)
					dt.AcceptChanges();

				// Copies the unflushed rows from the end backwards. Example: 8 rows with
				// lastFlushed 5 copies indexes 7, 6 and 5.
				for (var i = this.dt.Rows.Count - 1; i >= lastFlushed; i--)
				{
					var oldrow = this.dt.Rows [i];
					var newrow = dt.NewRow();
					newrow.BeginEdit();
					newrow.ItemArray = oldrow.ItemArray;
					newrow.EndEdit();
					dt.Rows.Add(newrow);
				}

				dt.AcceptChanges();

				var sw = Stopwatch.StartNew();

				{
					try
					{
						var name = "temp" + Guid.NewGuid() + ".csv";

						dt.WriteXml(Path.Combine(StoragePath,name), XmlWriteMode.WriteSchema);
						Debug.WriteLine("Writing {0} {1} rows in {2} msec", name, dt.Rows.Count, sw.ElapsedMilliseconds);
						SaveContent(dt, this.WriteSaveInfo, this.Json);

						lastFlushed = dt.Rows.Count;
						// The fresh table replaces dt, so the rows flushed before are no longer
						// held in memory, and lastFlushed equals its row count.
						this.dt = dt;

					}
					catch (Exception exc)
					{
						Debug.WriteLine(exc);
					}
				}
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void PauseUsage()
		{
			if (usage.Count == 0)
				return;
			// Seconds since the top item's LastSeen, capped at MaxIdleTime: 420 is written as 300.
			// The item stays on the stack.
			var timeSpendInLastUsed = (int)(DateTime.UtcNow - usage.Peek().LastSeen).TotalSeconds;
			{
				SaveContent("usage", 
					new KeyValuePair<string, object>("time_spent", (timeSpendInLastUsed < MaxIdleTime ? timeSpendInLastUsed : MaxIdleTime)),
					new KeyValuePair<string, object>("guid", usage.Peek().ApplicationItemId));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ResumeUsage()
		{
			// Every entry restarts at now, so the time while paused is not counted.
			foreach (var info in usage)
				info.LastSeen = DateTime.UtcNow;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void EnterItem(Guid item, Guid? src = null)
		{
			// Entering the root item counts as leaving, which LeaveItem turns into Guid.Empty.
			if (LocalApplicationItemId == item)
			{
				LeaveItem(item, null, null, null);
				return;
			}

			// The time of the item being covered is written before the new item goes on top.
			PauseUsage();
			usage.Push(new UsageInfo(item)
			{ 
				IsClick = src!=null,
				LastSeen = DateTime.UtcNow,
				LocalAppItemId = src.GetValueOrDefault(),
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void LeaveItem(Guid item, string KeyValue = null, string Extra = null, Guid? popToId = null )
		{
			// The root item is tracked as Guid.Empty.
			if (LocalApplicationItemId == item)
				item = Guid.Empty;

			this.UsageInformation = KeyValue;

			// Pops down to item. A null popToId pops at most one entry; a non-empty popToId also
			// stops at that id; Guid.Empty pops until item. Peek throws InvalidOperationException
			// when the stack empties first.
			while (true)
			{
				if (usage.Peek().ApplicationItemId == item)
					break;

				if (popToId != null)
					if (popToId != Guid.Empty)
						if(usage.Peek().ApplicationItemId == popToId)
						{
							popToId = null;
						break;
						}

				Debug.TraceFormat("AMTransparentLayoutView::usage {0} > {1}", item, usage.Peek().ApplicationItemId);
				usage.Pop();
				usage.Peek().LastSeen = DateTime.UtcNow;
				if (popToId == null)
					break;
			}

			// Writes and pops each top entry equal to item, each capped at MaxIdleTime, and
			// restarts the next entry's clock.
			while (usage.Count > 0)
				if (usage.Peek().ApplicationItemId == item)
				{
					var first = usage.Peek();
					usage.Pop();
					var timeSpendInFirst = (int)(DateTime.UtcNow - first.LastSeen).TotalSeconds;
				
					// A clicked entry reports its source item; otherwise it reports itself.
					Guid requestId = (first.IsClick)? first.LocalAppItemId: first.ApplicationItemId;

					var time = (timeSpendInFirst < MaxIdleTime ? timeSpendInFirst : MaxIdleTime);
					SaveContent("usage", 
					            new KeyValuePair<string, object>("time_spent", time),
					            new KeyValuePair<string, object>("guid", requestId),
					            new KeyValuePair<string, object>("isclick", first.IsClick),
					            new KeyValuePair<string, object>("kv", KeyValue),
					            new KeyValuePair<string, object>("extra", Extra)
					);

					if (usage.Count > 0)
						usage.Peek().LastSeen = DateTime.UtcNow;
				}
				else
					break;

			// Every remaining entry restarts at now.
			ResumeUsage();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddAtomic(byte action, byte actiongroup, Guid? ApplicationItemId = null, Guid? WidgetId = null, string KeyValue = null, string Extra = null, int duration = 0, bool isClick = false)
		{
			if (dt==null)
				dt = Pelvedor.Analytics.AnalyticsSchema();
			// Positional values for date through zoom; zoom is the screen scale. This write does
			// not take TableLock.
			dt.Rows.Add(DateTime.Now, SessionTime, actiongroup, action, ApplicationItemId, 
			            WidgetId, KeyValue, Extra, duration, isClick,(double)UIKit.UIScreen.MainScreen.Scale);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Add(Guid? ApplicationItemId, ActionGroups group, Actions action, string Extra, string KeyValue, Guid? src = null, Guid? popToId = null)
		{
			// The lock covers only the switch statement.
			lock (usage)
			switch(action)
			{
			case Actions.AppItemEnter:
				EnterItem(ApplicationItemId.GetValueOrDefault(),src);
				break;

			case Actions.AppItemLeave:
				LeaveItem(ApplicationItemId.GetValueOrDefault(), KeyValue, Extra, popToId);
				break;
			}

			// Every Add also appends an atomic row, so a leave can add a usage row and an atomic
			// row.
			AddAtomic((byte)action, (byte)group, ApplicationItemId, null, KeyValue, Extra);
		}

		string Json
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (CurrentApplication != null)
					if (Analytics.Current != null)
					{
						// Fields come from Current, not from this instance. SessionId, RecordId
						// and Session are fixed at 0, and Items is the whole table, which Json.NET
						// writes as an array of row objects.
						var a = new
						{
							Application = new
							{
								Name = Analytics.Current.Name,
								ServerId = Analytics.Current.ApplicationInfo.Id,
								BundleIdentifier = Analytics.Current.BundleIdentifier,
								Version = Analytics.Current.Version,
								Tag = Analytics.Current.Tag,
								Mode = Analytics.Current.Mode,
								Language = Analytics.Current.ApplicationInfo.DefaultLanguage,
								OsVersion = Analytics.Current.OSVersion,
								Platform = Analytics.Current.Platform,
								Server = Analytics.Current.Server,
								Environment = Analytics.Current.Environment,
								DeviceId = Analytics.Current.Client,
								DrawingNo = ContextService.Context.DrawingNumber,
								OnDeviceLanguageCount = OnDeviceLanguageCount(),
								OnDeviceVideoCount = OnDeviceFileCount(".mp4", ".m4v", ".mov"),
								OnDeviceImageCount = OnDeviceFileCount(".png", ".jpg", ".jpeg", ".gif"),
								OnDevice3DObjectCount = OnDeviceFileCount(".obj", ".dae", ".scn"),
							},
							SessionId = 0,
							RecordId = 0,
							Start = Analytics.Current.StartDateTime.ToString("s"),
							Length = Analytics.Current.SessionTime,
							Session = 0,
							Drawing = ContextService.Context.ApplicationIdentification,
							Size = UIKit.UIScreen.MainScreen.Bounds.Size.ToString(),
							Format = UIKit.UIDevice.CurrentDevice.UserInterfaceIdiom.ToString(),
							Lang = LanguageResource.LanguageResources.Localizable.Language,
							UploadMethod = "group" + DefaultMode,
							UsedStructure = Analytics.Current.ApplicationInfo.DeploymentId,
							UsedLanguage = Analytics.Current.ApplicationInfo.DefaultLanguage,
							ApplicationItemId = CurrentItemId,
							Items = Analytics.Current.dt,
						};


						return JsonConvert.SerializeObject(a);
					}
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Setup(ApplicationInfo app)
		{
			// A fresh table replaces any rows held so far.
			this.dt = Analytics.AnalyticsSchema();
			this.applicationInfo = app;
			this.name = app.Name;
			this.bundleIdentifier = Foundation.NSBundle.MainBundle.BundleIdentifier;
			this.version = app.Version;
			this.tag = app.AppTypeDescription;
			// Mode is always set to None here, whatever the value of DefaultMode.
			this.mode = AnalyticsMode.None;
			this.server = app.Server;
			this.environment = ContextService.Context.PelvedorLevel.ToString();
			this.serverId = app.Id;
			this.oSVersion = UIKit.UIDevice.CurrentDevice.SystemVersion;
			this.Platform = UIKit.UIDevice.CurrentDevice.Model;
			this.Client = DeviceId;

			// An app whose settings give a Google Analytics tracking code (UA) has the screens it
			// enters tracked by the Google Analytics provider.
			if (app.Settings.ContainsKey("UA"))
			{
				var provider = new GoogleAnalyticsProvider();
				provider.Setup(new PropertyBag(app.Settings));
				provider.StartSession();
				this.externals.Register(provider);
			}

			// Assigned last, so the static entry points reach this instance only after Setup has
			// filled every field.
			Current = this;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Mark(ActionGroups group, Actions action, Guid? applicationItemId = null, string extra = null, string key = null, Guid? src = null, Guid? popToId = null )
		{
			switch (DefaultMode)
			{
			case AnalyticsMode.None:
				// In mode None only enters reach the external providers, and Current is used
				// without a null check.
				if (action == Actions.AppItemEnter)
					Current.externals.Mark(group, action, applicationItemId, extra, key, src);
				return;
			}

			// With the mode on, nothing is recorded while no item is current.
			if (CurrentItemId == Guid.Empty)
			{
				return;
			}

			var a = Current;

			if (DefaultMode == AnalyticsMode.ExternalDebug)
				a.externals.Mark(group, action, applicationItemId, extra, key, src);

			if (DefaultMode != AnalyticsMode.None)
				a.Add(applicationItemId, group, action, extra, key, src, popToId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Pause()
		{
			switch (DefaultMode)
			{
			case AnalyticsMode.None:
			case AnalyticsMode.ExternalDebug:
				return;
			}

			Current.UserActive = false;

			Current.PauseItem("ui", "It");
			{
				// Writes the top item's time so far, then flushes.
				Current.PauseUsage();
				Current.Flush();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeAll()
		{
			switch (DefaultMode)
			{
			case AnalyticsMode.None:
			case AnalyticsMode.ExternalDebug:
				return;
			}

			Current.UserActive = true;

			{
				Current.ResumeUsage();
			}
			Current.ResumeItem("ui", "It");

			ThreadPool.QueueUserWorkItem(delegate
			{
				// The new session starts on a pool thread after the timers have been resumed here.
				Current.NewSession();
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearUsage()
		{
			switch (DefaultMode)
			{
			case AnalyticsMode.None:
			case AnalyticsMode.ExternalDebug:
				return;
			}

			// The lock is held only while the work is queued; the deletion runs later, and the
			// names stay in pendingUploads.
			lock (pendingUploads)
				ThreadPool.QueueUserWorkItem(delegate
				{
					foreach (var file in pendingUploads)
						File.Delete(Path.Combine(StoragePath, file));
				});
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ProcessPendingUploads()
		{
			// Posts every .json file in the folder, queued or not, with the file name as the
			// application and the developer flag true. A file is deleted only when the server
			// answers with its name.
			foreach(var file in new DirectoryInfo(StoragePath).GetFiles("*.json"))
			{				
				PostActions(Path.GetFileName(file.Name), true, File.ReadAllText(file.FullName), delegate(string status)
				{
					if(status == file.Name)
						file.Delete();
				});
			}
		}

		/// <summary>
		/// Stored as bytes in the action and actiongroup columns, so reordering members changes
		/// what saved rows mean.
		/// </summary>
		internal enum AnalyticsMode
		{
			None,
			Local,
			ExternalDebug,
		}

		internal enum ActionGroups
		{
			InApp,
			Youtube,
			Facebook,
			Twitter,
			Mail,
			Functionality,
			Update,
		}

		/// <summary>
		/// Stored by ordinal in the action column; new members belong at the end.
		/// </summary>
		internal enum Actions
		{
			Unknown,
			AppItemEnter,
			AppItemLeave,
			ViewContentStart,
			ViewContentStop,
			ListenMusicStart,
			ListenMusicStop,
			ViewVideoStart,
			ViewVideoStop,
			ClickBuy,
			Comment,
			UserAdd,
			ShowRoute,
			URL,
			Follow,
			Like,
			Share,
		}

		/// <summary>
		/// The category of the screen in front; the menu's when none is set.
		/// </summary>
		internal static string CategoryIdentifier { get; set; }

		internal static readonly EventTitleCollection TheSEventTitleCollection = new EventTitleCollection();

		internal static string TheCategoryIdentifier()
		{
			// Falls back to "Menu" while no category is set.
			return CategoryIdentifier ?? "Menu";
		}

		/// <summary>
		/// Whether the usage tracker has been made (at launch).
		/// </summary>
		internal static bool IsRunning
		{
			get { return Current != null; }
		}
	}
}
