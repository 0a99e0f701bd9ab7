using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Pelvedor.IoC;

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
			set { command = value; }
		}
		/// <summary>
		/// Minimum time between attempts, measured from LastTry.
		/// </summary>
		internal TimeSpan Interval { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal bool IsExpectingResult { [MethodImpl(MethodImplOptions.NoInlining)] set { isExpectingResult = value; } }
		internal DateTime LastTry { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		internal string Name { get { return name; } [MethodImpl(MethodImplOptions.NoInlining)] set { name = value; } }
		/// <summary>
		/// Set only through the constructor, so the tag is fixed for the task's life.
		/// </summary>
		internal object Tag {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return tag; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { tag = value; }
		}

		/// <summary>
		/// Set on a task rebuilt from the janitor's file rather than made from live work.
		/// </summary>
		protected bool MoveFromLocalStorage { get; set; }

		/// <summary>
		/// What the janitor writes to its file to rebuild the task with; null when the task has
		/// nothing to keep.
		/// </summary>
		internal virtual string StoredData { get { return null; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorTask()
		{	
			waitHandle = new Mutex();
			Name = GetType().Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorTask(string name, string command) : this()
		{
			Name = name;
			Command = command;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JanitorTask(string name, string command, object tag) : this(name, command)
		{
			// Goes through the private setter; name and command are expected to be set the same
			// way.
			Tag = tag;
		}

		/// <summary>
		/// Does the task's work once; false leaves it in the queue to be tried again after
		/// Interval. A plain task has no work of its own and is done at once.
		/// </summary>
		internal virtual bool Perform()
		{
			return true;
		}

		/// <summary>
		/// Takes the task for a run; false while another thread runs it.
		/// </summary>
		internal bool TryTake()
		{
			if (disposed)
				return false;
			try
			{
				return waitHandle.WaitOne(0);
			}
			catch (AbandonedMutexException)
			{
				return true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Release()
		{
			if (!disposed)
				waitHandle.ReleaseMutex();
		}

		/// <summary>
		/// Hands the task to the app's janitor, which keeps it until it is done.
		/// </summary>
		protected void AddItem()
		{
			var janitor = ServiceLocator.Get<IJanitorService>();
			if (janitor != null)
				janitor.EnqueueTask(this);
		}

		/// <summary>
		/// The object's fields as JSON (events and delegates left out), so an object with
		/// write-only properties is kept whole.
		/// </summary>
		protected static string LocalStorageSerialisePOJO(object value)
		{
			return JsonConvert.SerializeObject(value, FieldSettings);
		}

		protected static T LocalStorageDeserialisePOJO<T>(string data)
		{
			return JsonConvert.DeserializeObject<T>(data, FieldSettings);
		}

		static readonly JsonSerializerSettings FieldSettings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			NullValueHandling = NullValueHandling.Ignore
		};

		class FieldsContractResolver : DefaultContractResolver
		{
			protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(Type type, Newtonsoft.Json.MemberSerialization memberSerialization)
			{
				var properties = new System.Collections.Generic.List<JsonProperty>();
				if (type.IsPrimitive || type == typeof(string) || typeof(System.Collections.IEnumerable).IsAssignableFrom(type))
					return base.CreateProperties(type, memberSerialization);
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					{
						if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(System.Net.NetworkCredential))
							continue;
						var property = CreateProperty(field, memberSerialization);
						property.Readable = true;
						property.Writable = true;
						properties.Add(property);
					}
				}
				return properties;
			}
		}

		#region IDisposable implementation

		/// <summary>
		/// Standard dispose pattern: the disposed flag keeps a second call from freeing the mutex
		/// twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
				return;
			if (disposing)
				waitHandle.Dispose();
			disposed = true;
		}

		#endregion
	}
}
