using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;
using Foundation;

namespace Pelvedor.Services
{
	/// <summary>
	/// Kept for the whole app lifetime as a single instance, so the owned wait handle is never
	/// disposed.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "No need to dipose, it's a singleton.")]
	[Preserve(AllMembers = true)]
	[DebuggerDisplay("Number of tasks in queue: {pending.Count}")]
	class JanitorService : IJanitorService
	{
		/// <summary>
		/// Pending tasks are written to and read back from this file so they survive restarts.
		/// </summary>
		private const string JanitorStorageFile = "janitor.dat";
		/// <summary>
		/// Wait between passes over the queue.
		/// </summary>
		private const int TimeToWait = 30;

		/// <summary>
		/// Tasks are taken in the order they were added; access goes through the synchronization
		/// token.
		/// </summary>
		private readonly Queue<JanitorTask> pending;
		private readonly object synchronizationToken;

		private CoffeeEncryption cryptoProvider;
		private Thread janitorThread;
		private bool isOnDuty;
		/// <summary>
		/// Signalled when a task is enqueued so the worker thread wakes without waiting out the
		/// full interval.
		/// </summary>
		private ManualResetEventSlim taskPending;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorService()
		{
			// Both constructors share the same setup; the usage service argument is not stored.
			Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorService(IPelvedorUsageService pelvedorUsageService)
		{
			Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnqueueTask(JanitorTask task)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformNextTaskInQueue()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadPendingTasks()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelTask(JanitorTask task)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SavePendingTasks()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateTaskList(JanitorTask task)
		{
		}
	}
}
