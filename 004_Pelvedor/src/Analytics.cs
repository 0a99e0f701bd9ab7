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
using Pelvedor.Utils;

namespace Pelvedor
{
	partial class Analytics
	{
		DataTable dt;
		int sessionId;

		object TableLock = new object();

		PulseTimer uploadTask;
		static object UploadLock = new object();
		static List<string> pendingUploads = new List<string>();
		static int[] stats = null;


		static Analytics Current;
		string UsagePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Path.Combine(Pathfinder.Current.StoragePath, "usage.csv"); }
		}


		Stack<UsageInfo> usage = new Stack<UsageInfo>();


		Dictionary<string, List<DurationInfo>> stacks = new Dictionary<string, List<DurationInfo>>();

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
					// This round-trips with the setter only to the second. For example,
					// 12:00:00.900 reads back as 12:00:00.
					return new DateTime(2000, 1, 1).AddSeconds(lastseen);
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					// The time is stored as whole seconds since 1 January 2000 in an int.
					// Sub-second parts are dropped, and the range ends about 68 years after that
					// base.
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
				ApplicationItemId = appitem.GetValueOrDefault();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal DurationInfo(string key)
			{
				this.Key = key;
			}
		}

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

		int lastFlushed;

		string currentlog;
		ExternalAnalytics externals;

		static IApplicationService applicationService = new ApplicationService();

		long timeOffset;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartItem(string category, string key, Guid? ApplicationItemId = null, Func<DurationInfo> create = null)
		{
			List<DurationInfo> ds;

			// This lookup and insert run outside any lock. Only the per-category list is locked.
			if (!stacks.TryGetValue(category, out ds))
			{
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

				// Starting an item that is already tracked only resets its LastSeen. The time it
				// has already accumulated is kept.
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

				// Time since the last start or resume is added before LastSeen moves forward, so
				// each interval is counted once.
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

				// If the timing is out of range, TimeSpent is set to int.MaxValue as a marker
				// instead of adding the elapsed time.
				if (!ValidTiming(d.LastSeen))
				{
					TraceService.Default.WriteLine("closing {0} {1} {2}", category, key, DateTime.Now - d.LastSeen);
					d.TimeSpent = int.MaxValue;
				}
				else
				{
					d.TimeSpent += (int)(DateTime.Now - d.LastSeen).TotalSeconds;
				}
				if (close != null)
					close(d);
				// Removing the entry means a later Pause, Resume or Stop with the same key does
				// nothing until StartItem is called again.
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

			sessionId = SaveContent("session");
			this.externals = new ExternalAnalytics(this);

			lock (Pathfinder.Current.ApplicationItemTable.ItemChangedLock)
				Pathfinder.Current.ApplicationItemTable.ItemChanged += HandleApplicationItemChanged;

			// Usage saved by an earlier run is replayed into the table. The usage file is deleted
			// only after the replay succeeds, so a failure leaves it in place for the next start.
			if (File.Exists(UsagePath))
			{
				Trace("Usage detected {0}", UsagePath);
				try
				{
					if (AnalyticsMode.Default != AnalyticsMode.None)
					{
						var content = JObject.Parse(File.ReadAllText(UsagePath));
						var appid = (string)content["id"];
						var file = (string)content["data"];
						{
							ApplicationInfo info;
							if (applicationService.GetApplicationInfo(appid, out info))
							{
								Setup(info);
								Trace("Usage replayed on {0} with {1} bytes", appid, file.Length);
								dt.ReadXml(Path.Combine(Pathfinder.Current.StoragePath, file));
								File.Delete(UsagePath);
							}
						}
					}
				}
				catch (Exception exc)
				{
					TraceService.Default.WriteLine(exc);
				}
			}
			// The callback records which data file still has to be sent. If it returns the current
			// Json unchanged, nothing is written.
			applicationService.GetMissing(this.Json, delegate(string content)
			{
				if (this.Json == content)
					return;
				if (AnalyticsMode.Default != AnalyticsMode.None)
				{
					Trace("Usage recorded to UsagePath", this.Json.Length, UsagePath);

					File.WriteAllText(UsagePath, new JObject { { "id", Pathfinder.Current.ApplicationItemTable.Application.Id }, { "data", content } }.ToString());
				}
				else
				{
					Trace("Removed UsagePath", this.Json.Length, UsagePath);
					File.Delete(UsagePath);
				}
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleApplicationItemChanged(object sender, ApplicationItemChangedEventArgs e)
		{
			// Only moves to a different item that has a non-empty parent are handled. Each Media,
			// Single or Section item forces a flush the first time it is viewed.
			if (e.OldApplicationItem != null && e.NewApplicationItemId != e.OldApplicationItem.Id)
			{
				ApplicationItem newApplicationItem;
				if (!Pathfinder.Current.ApplicationItemTable.TryGetApplicationItem(e.NewApplicationItemId, out newApplicationItem))
					return;
				var item = e.OldApplicationItem;
				lock (Pelvedor.UsageAnalyzer.ViewUsed)
				{
					if (e.OldApplicationItem is Media || e.OldApplicationItem is Single || e.OldApplicationItem is Section)
						switch (newApplicationItem.FkParentId)
						{
							case null:
							case "":
							case "NULL":
								break;
							default:
								if (UsageAnalyzer.ViewUsed.Add(item.Id))
									Flush(true);
								break;
						}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UploadPending()
		{
			if (Pathfinder.Current.ApplicationInfo != null && this.Json != null)
			{
				var json = this.Json;

				// All queued files except the newest are deleted without being sent, so at most
				// one upload is in flight per pulse.
				while (pendingUploads.Count > 1)
				{
					var file = pendingUploads [0];
					pendingUploads.RemoveAt(0);
					File.Delete(Path.Combine(Pathfinder.Current.StoragePath, file));
				}

				foreach (var file in pendingUploads)
				{
					TraceService.Default.WriteLine("uploading {0}", Path.Combine(Pathfinder.Current.StoragePath, file));
					applicationService.PostActions(Pathfinder.Current.ApplicationItemTable.Application.Id, (Pathfinder.Current.DeveloperDrawingNo == Pathfinder.Current.DrawingNo), File.ReadAllText(Path.Combine(Pathfinder.Current.StoragePath, file)), delegate(string status)
					{
						TraceService.Default.WriteLine("uploaded {0} {1}", file, status);
						try
						{
							if (stats == null)
								stats = new int[2];
							stats [0] += 1;
							// This adds the length of the Json captured at pulse time, not the
							// size of the file that was sent.
							stats [1] += json.Length;
							TraceService.Default.WriteLine("Usage send {0}# {1:n0}o", stats [0], stats [1]);

							File.Delete(Path.Combine(Pathfinder.Current.StoragePath, file));
							// The file leaves the queue only in the success callback. A failed
							// post leaves it to be tried again on a later pulse.
							pendingUploads.Remove(file);
						}
						catch(Exception exc)
						{
							TraceService.Default.WriteLine(exc);
						}
					});
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void QueueUpload(string drawingno)
		{
			// Nothing is queued while no application item is current.
			if (Pathfinder.Current.ApplicationItemTable.ApplicationItemId == Guid.Empty)
				return;
			if (Pathfinder.Current.ApplicationInfo != null && this.Json != null)
			{
				var file = Guid.NewGuid() + ".json";
				File.WriteAllText(Path.Combine(Pathfinder.Current.StoragePath, file), this.Json);
				lock (Analytics.UploadLock)
					Analytics.pendingUploads.Add(file);

				TraceService.Default.WriteLine("queued {0}", file);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void PulseUploader()
		{
			lock (Analytics.UploadLock)
				UploadPending();

			if (nestedCounter == 0)
				if (pelveDors.Count > 0)
				{
					foreach(var pelvedor in pelveDors)
						pelvedor.BeginSend(null,delegate{});
				}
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
			// into the old session.
			PauseUsage();
			PauseItem("InAppContent", Pathfinder.Current.ApplicationItemTable.ApplicationItemId.ToString());

			Flush(true);
			if (TraceService.DoTrace)
				TraceService.Default.WriteLine("************ Beginning new Session");
			this.lastFlushed = dt.Rows.Count;
			sessionId = SaveContent("session");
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
				done = !ActivateUplink(Pathfinder.Current.ApplicationItemTable.Application.Id, DeviceInfo.Default.DeviceId.ToString());

			// The server time offset is reset for every new session.
			TimeOffsetServer = 0;
			// send old log off for good
			ThreadPool.QueueUserWorkItem(delegate
			{
				TraceService.Default.WriteLine(oldlog);
				if (oldlog == null)
					return;
				SpookyState.Current().EndLogging(System.IO.File.ReadAllText(oldlog));
				this.externals.SendLog(oldlog);
			});

			// Timers restart only after the session switch, so the time spent switching is not
			// counted.
			ResumeUsage();
			ResumeItem("InAppContent", Pathfinder.Current.ApplicationItemTable.ApplicationItemId.ToString());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void NewLogFile()
		{
			// The hh format is a 12-hour clock, so morning and evening runs can share a timestamp
			// part. SpookyTime is appended to the name.
			TraceService.Default.WriteLine("Opening new logfile {0}", DeviceInfo.Default.CurrentLogFile = string.Format("NorneFen_{0:yyyyMMdd-hhmmss}_{1}.log", DateTime.Now, SpookyState.Current().SpookyTime));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Flush(bool force = false)
		{
			TraceService.Default.WriteLine("\t-- flush {0} --", dt.Rows.Count);
			lock (TableLock)
			{
				if (Json != null)
				{
					try
					{
						var view = new DataView(this.dt)
						{
							RowFilter = "time > " + lastFlushed
						};

						var saved = view.ToTable();

						var watch = new TimeStopWatch();
						var name = "temp" + Guid.NewGuid() + ".csv";

						saved.WriteXml(Path.Combine(Pathfinder.Current.StoragePath, name), XmlWriteMode.WriteSchema);
						TraceService.Default.WriteLine("Writing {0} {1} rows in {2} msec", name, saved.Rows.Count, watch.Snap());

						// lastFlushed is updated before SaveContent. If SaveContent throws, those
						// rows are not written again on the next flush.
						lastFlushed = this.dt.Rows.Count;

						SaveContent(saved, this.WriteSaveInfo, this.Json);
						return;
					}
					catch (Exception exc)
					{
						TraceService.Default.WriteLine(exc);
					}
				}
				// Fallback path: this builds a copy of the schema with no rows and accepts it, so
				// the next steps start from a clean state.
				var dt = new DataTable();
				dt.Merge(this.dt);
				dt.Rows.Clear();
				if (dt.GetChanges() != null)
					dt.AcceptChanges();

				// Unflushed rows are copied in reverse order, newest first.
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

				var sw = new TimeStopWatch();

				{
					try
					{
						var name = "temp" + Guid.NewGuid() + ".csv";

						dt.WriteXml(Path.Combine(Pathfinder.Current.StoragePath,name), XmlWriteMode.WriteSchema);
						TraceService.Default.WriteLine("Writing {0} {1} rows in {2} msec", name, dt.Rows.Count, sw.Snap());
						SaveContent(dt, this.WriteSaveInfo, this.Json);

						lastFlushed = dt.Rows.Count;
						// The original table is replaced by the copy only after the write and
						// SaveContent succeed.
						this.dt = dt;

					}
					catch (Exception exc)
					{
						TraceService.Default.WriteLine(exc);
					}
				}
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void PauseUsage()
		{
			if (usage.Count == 0)
				return;
			// Elapsed seconds are capped at MaxIdleTime, so a device left idle does not report the
			// whole gap as use. For example, 900 s idle with a cap of 300 records 300.
			var timeSpendInLastUsed = (int)(DateTime.UtcNow - usage.Peek().LastSeen).TotalSeconds;
			{
				SaveContent("usage", 
					DataList.Create("time_spent", (timeSpendInLastUsed < MaxIdleTime ? timeSpendInLastUsed : MaxIdleTime)),
					DataList.Create("guid", usage.Peek().ApplicationItemId));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ResumeUsage()
		{
			foreach (var info in usage)
				info.LastSeen = DateTime.UtcNow;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void EnterItem(Guid item, Guid? src = null)
		{
			// Entering the local application item is treated as leaving it. LeaveItem then maps
			// the id to Guid.Empty.
			if (ApplicationItemTableBase.LocalApplicationItem.Id == item)
			{
				LeaveItem(item, null, null, null);
				return;
			}

			// The previous top gets a usage row up to now before the new item covers it.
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
			if (ApplicationItemTableBase.LocalApplicationItem.Id == item)
				item = Guid.Empty;

			this.UsageInformation = KeyValue;

			// This loop pops at most one non-matching entry unless popToId is given. With popToId
			// set to a non-empty id, it pops until the top is either the item or that id. Peek
			// throws if the stack empties first.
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

				Trace("AMTransparentLayoutView::usage {0} > {1}", item, usage.Peek().ApplicationItemId);
				usage.Pop();
				// The newly exposed entry restarts its clock now, so the time spent under the
				// popped screen is not counted for it.
				usage.Peek().LastSeen = DateTime.UtcNow;
				if (popToId == null)
					break;
			}

			// Every consecutive top entry with the same id is recorded and popped. This covers an
			// item that was entered twice without a leave in between.
			while (usage.Count > 0)
				if (usage.Peek().ApplicationItemId == item)
				{
					var first = usage.Peek();
					usage.Pop();
					var timeSpendInFirst = (int)(DateTime.UtcNow - first.LastSeen).TotalSeconds;
				
					// For a click, the source item id is reported instead of the item that was
					// entered.
					Guid requestId = (first.IsClick)? first.LocalAppItemId: first.ApplicationItemId;

					var time = (timeSpendInFirst < MaxIdleTime ? timeSpendInFirst : MaxIdleTime);
					SaveContent("usage", 
					            DataList.Create("time_spent", time),
					            DataList.Create("guid", requestId),
					            DataList.Create("isclick", first.IsClick),
					            DataList.Create("kv", KeyValue),
					            DataList.Create("extra", Extra)
					);

					if (usage.Count > 0)
						usage.Peek().LastSeen = DateTime.UtcNow;
				}
				else
					break;

			ResumeUsage();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddAtomic(byte action, byte actiongroup, Guid? ApplicationItemId = null, Guid? WidgetId = null, string KeyValue = null, string Extra = null, int duration = 0, bool isClick = false)
		{
			if (dt==null)
				dt = Pelvedor.Analytics.AnalyticsSchema();
			// The column order here must match AnalyticsSchema. The table is created on first use
			// if Setup has not run.
			dt.Rows.Add(DateTime.Now, SpookyState.Current().SpookyTime, actiongroup, action, ApplicationItemId, 
			            WidgetId, KeyValue, Extra, duration, isClick,BitmapHandler.CurrentGlobalZoom);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Add(Guid? ApplicationItemId, ActionGroups group, Actions action, string Extra, string KeyValue, Guid? src = null, Guid? popToId = null)
		{
			switch(action)
			{
			case Actions.AppItemEnter:
				EnterItem(ApplicationItemId.GetValueOrDefault(),src);
				break;

			case Actions.AppItemLeave:
				LeaveItem(ApplicationItemId.GetValueOrDefault(), KeyValue, Extra, popToId);
				break;
			}

			// Every action, including enter and leave, is also logged as an atomic row after the
			// usage stack is updated.
			AddAtomic((byte)action, (byte)group, ApplicationItemId, null, KeyValue, Extra);
		}

		string Json
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Json is null until application info is present and Setup has set Current. Flush,
				// upload and queue all check for null.
				if (Pathfinder.Current.ApplicationInfo != null)
					if (Analytics.Current != null)
					{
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
								Language = Analytics.Current.ApplicationInfo.Language,
								OsVersion = Analytics.Current.OSVersion,
								Platform = Analytics.Current.Platform,
								Server = Analytics.Current.Server,
								Environment = Analytics.Current.Environment,
								DeviceId = Analytics.Current.Client,
								DrawingNo = Pathfinder.Current.DrawingNo,
								Mac = DeviceInfo.Default.Mac,
								OnDeviceLanguageCount = AnalyticsLanguage.OnDeviceLanguageCount(),
								OnDeviceVideoCount = AnalyticsMedia.OnDeviceVideoCount(),
								OnDeviceImageCount = AnalyticsMedia.OnDeviceImageCount(),
								OnDevice3DObjectCount = AnalyticsMedia.OnDevice3DObjectCount(),
							},
							SessionId = 0,
							RecordId = 0,
							Start = Analytics.Current.StartDateTime.ToString("s"),
							Length = Analytics.Current.xrows.OrderBy(info=>info.Key.Net.SpookyTime).FirstOrDefault().Key.Net.SpookyTime,
							Session = 0,
							Drawing = Pathfinder.Current.DeveloperDrawingNo,
							Size = Pathfinder.Current.GetDisplaySize(),
							Format = LayoutManager.Default.LastView,
							Lang = Pathfinder.Current.ApplicationItemTable.CurrentLanguage,
							UploadMethod = "group" + AnalyticsMode.Default,
							UsedStructure = Analytics.Current.ApplicationInfo.ApplicationStructureId,
							UsedLanguage = Analytics.Current.ApplicationInfo.ApplicationLanguageId,
							UsedTheme = Analytics.Current.ApplicationInfo.ApplicationThemeId,
							ApplicationItemId = Pathfinder.Current.ApplicationItemTable.ApplicationItemId,
							Items = DataSetHelper.ToRecordList(Analytics.Current.dt),
						};


						var str = JsonConvert.SerializeObject(a);
						return str;
					}
				return null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Setup(ApplicationInfo app)
		{
			this.dt = Analytics.AnalyticsSchema();
			this.name = app.Name;
			this.bundleIdentifier = app.BundleIdentifier;
			this.version = app.Version;
			this.tag = app.Tag;
			// Mode is always set to None here, whatever the value of AnalyticsMode.Default.
			this.mode = AnalyticsMode.None;
			this.server = ApplicationStatus.Current.CurrentServerAddress;
			this.environment = ApplicationStatus.Current.CurrentEnvironment.ToString();
			this.serverId = app.Id;
			this.oSVersion = DeviceInfo.Default.Version;
			this.Platform = DeviceInfo.Default.DeviceModel;
			this.Client = Pathfinder.Current.DeviceId;

			// Current is set last, so Json stays null until the fields above are filled.
			Current = this;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Mark(ActionGroups group, Actions action, Guid? applicationItemId = null, string extra = null, string key = null, Guid? src = null, Guid? popToId = null )
		{
			switch (AnalyticsMode.Default)
			{
			// With analytics off, only item entries reach the external tracker. All other actions
			// are dropped.
			case AnalyticsMode.None:
				if (action == Actions.AppItemEnter)
					Current.externals.Mark(group, action, applicationItemId, extra, key, src);
				return;
			}

			if (Pathfinder.Current.ApplicationItemTable.ApplicationItemId == Guid.Empty)
			{
				return;
			}

			var a = Current;

			// In ExternalDebug mode, actions go both to the external tracker and to the local
			// table.
			if (AnalyticsMode.Default == AnalyticsMode.ExternalDebug)
				a.externals.Mark(group, action, applicationItemId, extra, key, src);

			if (AnalyticsMode.Default != AnalyticsMode.None)
				a.Add(applicationItemId, group, action, extra, key, src, popToId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Pause()
		{
			switch (AnalyticsMode.Default)
			{
			case AnalyticsMode.None:
			case AnalyticsMode.ExternalDebug:
				return;
			}

			Current.UserActive = false;

			Current.PauseItem("ui", "It");
			{
				Current.PauseUsage();
				Current.Flush();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeAll()
		{
			switch (AnalyticsMode.Default)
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

			// The new session runs on the thread pool, after the UI item has been resumed.
			ThreadPool.QueueUserWorkItem(delegate
			{
				Current.NewSession();
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearUsage()
		{
			switch (AnalyticsMode.Default)
			{
			case AnalyticsMode.None:
			case AnalyticsMode.ExternalDebug:
				return;
			}

			// The lock covers only queueing the work item. The deletion loop itself runs later
			// with no lock held.
			lock (pendingUploads)
				ThreadPool.QueueUserWorkItem(delegate
				{
					foreach (var file in pendingUploads)
						File.Delete(Path.Combine(Pathfinder.Current.StoragePath, file));
				});
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ProcessPendingUploads()
		{
			foreach(var file in new DirectoryInfo(Pathfinder.Current.StoragePath).GetFiles("*.json"))
			{				
				applicationService.PostActions(Path.GetFileName(file.Name), true, File.ReadAllText(file.FullName), delegate(string status)
				{
					// The file is deleted only when the returned status equals its file name.
					if(status == file.Name)
						file.Delete();
				});
			}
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
	}
}
