/*
 * Keeps a queue of JanitorTask objects that a background thread named Janitor retries until each
 * reports it is done, and mirrors the queue in a JSON file so pending work survives a restart.
 * EnqueueTask and LoadPendingTasks add tasks and signal the thread, which wakes on that signal or
 * after TimeToWait seconds, runs each due task once and saves the queue. Queue access goes through
 * synchronizationToken, while tasks run outside the lock, each guarded by its own TryTake and
 * Release. A finished task leaves through UpdateTaskList; a failed one keeps its place with a new
 * LastTry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;
using Foundation;
using Newtonsoft.Json;

namespace Pelvedor.Services
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "No need to dipose, it's a singleton.")]
	[Preserve(AllMembers = true)]
	[DebuggerDisplay("Number of tasks in queue: {pending.Count}")]
	class JanitorService : IJanitorService
	{
		private const string JanitorStorageFile = "janitor.dat";
		/// <summary>
		/// Seconds the thread sleeps between passes when nothing signals it, so a failed task is
		/// retried within about this long after its Interval ends.
		/// </summary>
		private const int TimeToWait = 30;

		private readonly Queue<JanitorTask> pending = new Queue<JanitorTask>();
		private readonly object synchronizationToken = new object();

		private CoffeeEncryption cryptoProvider;
		private Thread janitorThread;
		private bool isOnDuty;
		private ManualResetEventSlim taskPending;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorService()
		{
			Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorService(IPelvedorUsageService pelvedorUsageService)
		{
			Initialize();
		}

		/// <summary>
		/// The file lies in the installation folder, beside the app's other data.
		/// </summary>
		internal static string StoragePath
		{
			get { return Path.Combine(ContextService.Context.InstallationPath, JanitorStorageFile); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnqueueTask(JanitorTask task)
		{
			lock (synchronizationToken)
			{
				// A task already queued (compared with Equals) is not added again, and no save
				// happens.
				if (pending.Contains(task))
					return;
				pending.Enqueue(task);
			}
			SavePendingTasks();
			taskPending.Set();
		}

		public bool IsInQueue(JanitorTask task)
		{
			lock (synchronizationToken)
				return pending.Contains(task);
		}

		public bool IsInQueue(object tag)
		{
			lock (synchronizationToken)
				return pending.Any(t => Equals(t.Tag, tag));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize()
		{
			// The event must exist before LoadPendingTasks runs, because that method sets it.
			taskPending = new ManualResetEventSlim(false);
			LoadPendingTasks();

			isOnDuty = true;
			janitorThread = new Thread(() =>
			{
				while (isOnDuty)
				{
					taskPending.Wait(TimeSpan.FromSeconds(TimeToWait));
					// Reset comes before the pass, so a task enqueued during the pass sets the
					// event again and causes another pass at once.
					taskPending.Reset();
					PerformNextTaskInQueue();
				}
			});
			janitorThread.IsBackground = true;
			janitorThread.Name = "Janitor";
			janitorThread.Start();
		}

		/// <summary>
		/// One pass over the queue: every task whose Interval has passed since its LastTry is
		/// performed; a task that is done leaves the queue, one that fails stays for the next pass.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformNextTaskInQueue()
		{
			JanitorTask[] tasks;
			lock (synchronizationToken)
				tasks = pending.ToArray();

			foreach (var task in tasks)
			{
				// Skipped when not yet due or busy on another thread: with Interval 5 minutes and
				// LastTry 3 minutes ago the task waits; a new task's LastTry is DateTime.MinValue,
				// so it runs on the first pass.
				if (DateTime.UtcNow - task.LastTry < task.Interval || !task.TryTake())
					continue;
				bool done;
				try
				{
					done = task.Perform();
				}
				catch (Exception e)
				{
					Debug.Log(MessageType.Service, "Janitor task {0} failed: {1}", task.Name, e.Message);
					done = false;
				}
				finally
				{
					task.Release();
				}
				// Set after a failure too, so the next try waits a full Interval.
				task.LastTry = DateTime.UtcNow;
				if (done)
					UpdateTaskList(task);
			}
			SavePendingTasks();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadPendingTasks()
		{
			List<StoredTask> stored;
			try
			{
				if (!File.Exists(StoragePath))
					return;
				stored = JsonConvert.DeserializeObject<List<StoredTask>>(File.ReadAllText(StoragePath));
			}
			catch (Exception e)
			{
				Debug.Log(MessageType.Service, "Janitor could not read {0}: {1}", StoragePath, e.Message);
				return;
			}
			if (stored == null)
				return;

			lock (synchronizationToken)
			{
				foreach (var item in stored)
				{
					// Type holds the assembly-qualified name SavePendingTasks wrote; an unknown
					// type, or one not derived from JanitorTask, is skipped.
					var type = Type.GetType(item.Type);
					if (type == null || !typeof(JanitorTask).IsAssignableFrom(type))
						continue;
					// A task is rebuilt through its parameterless constructor; its data goes in
					// through its Serialized setter.
					var task = (JanitorTask)Activator.CreateInstance(type, true);
					task.Name = item.Name;
					task.Interval = item.Interval;
					task.LastTry = item.LastTry;
					task.Command = item.Command;
					// GetProperty without binding flags finds only a public property named
					// Serialized.
					var serialized = type.GetProperty("Serialized");
					if (serialized != null && item.Data != null)
						serialized.SetValue(task, item.Data);
					pending.Enqueue(task);
				}
			}
			// Loaded tasks run now rather than after the first wait.
			taskPending.Set();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelTask(JanitorTask task)
		{
			// A task already running on the janitor thread is not stopped; it only leaves the
			// queue.
			UpdateTaskList(task);
			SavePendingTasks();
		}

		/// <summary>
		/// Writes the queue to the janitor's file; an empty queue removes the file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SavePendingTasks()
		{
			lock (synchronizationToken)
			{
				try
				{
					if (pending.Count == 0)
					{
						if (File.Exists(StoragePath))
							File.Delete(StoragePath);
						return;
					}
					var stored = pending.Select(t => new StoredTask
					{
						Type = t.GetType().AssemblyQualifiedName,
						Name = t.Name,
						Command = t.Command,
						Interval = t.Interval,
						LastTry = t.LastTry,
						Data = t.StoredData
					}).ToList();
					// The whole file is rewritten on each save.
					File.WriteAllText(StoragePath, JsonConvert.SerializeObject(stored));
				}
				catch (Exception e)
				{
					Debug.Log(MessageType.Service, "Janitor could not write {0}: {1}", StoragePath, e.Message);
				}
			}
		}

		/// <summary>
		/// Takes the task out of the queue, keeping the order of the others.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateTaskList(JanitorTask task)
		{
			lock (synchronizationToken)
			{
				// The != operator compares references, so only this very object leaves the queue.
				var rest = pending.Where(t => t != task).ToList();
				pending.Clear();
				foreach (var t in rest)
					pending.Enqueue(t);
			}
		}

		/// <summary>
		/// One task as the janitor's file keeps it.
		/// </summary>
		class StoredTask
		{
			public string Type { get; set; }
			public string Name { get; set; }
			public string Command { get; set; }
			public TimeSpan Interval { get; set; }
			public DateTime LastTry { get; set; }
			public string Data { get; set; }
		}
	}
}
