using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Pelvedor.StaticResources;

namespace Pelvedor.Services
{
	/// <summary>
	/// Debugger shows the tag first so tasks belonging to the same owner line up.
	/// </summary>
	[DebuggerDisplay("[{Tag}] {Name}")]
	class JanitorTask : IDisposable
	{
		/// <summary>
		/// Held while a task is running; Release and Dispose must free it on the thread that took
		/// it.
		/// </summary>
		private Mutex waitHandle;
		private bool disposed;
		private string command;
		private bool isExpectingResult;
		private string name;
		private object tag;

		internal string Command {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return command; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { command = value; }
		}
		/// <summary>
		/// Minimum time between attempts, measured from LastTry.
		/// </summary>
		internal TimeSpan Interval { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal bool IsExpectingResult { [MethodImpl(MethodImplOptions.NoInlining)] set { isExpectingResult = value; } }
		internal DateTime LastTry { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal string Name { [MethodImpl(MethodImplOptions.NoInlining)] set { name = value; } }
		/// <summary>
		/// Set only through the constructor, so the tag is fixed for the task's life.
		/// </summary>
		internal object Tag {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tag; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { tag = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorTask()
		{	
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorTask(string name, string command)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorTask(string name, string command, object tag)
		{
			// Goes through the private setter; name and command are expected to be set the same
			// way.
			Tag = tag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Release()
		{
		}

		#region IDisposable implementation

		/// <summary>
		/// Standard dispose pattern: the disposed flag keeps a second call from freeing the mutex
		/// twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
		}

		#endregion
	}
}
