using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Runs queued tasks on the thread pool, at most MaximumConcurrencyLevel at a time.
	/// </summary>
	internal class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
	{
		readonly LinkedList<Task> tasks = new LinkedList<Task>();
		readonly int maxDegreeOfParallelism;
		int delegatesQueuedOrRunning;

		[ThreadStatic]
		static bool currentThreadIsProcessingItems;

		internal LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
		{
			if (maxDegreeOfParallelism < 1)
				throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
			this.maxDegreeOfParallelism = maxDegreeOfParallelism;
		}

		public override int MaximumConcurrencyLevel
		{
			get { return maxDegreeOfParallelism; }
		}

		protected override void QueueTask(Task task)
		{
			lock (tasks)
			{
				tasks.AddLast(task);
				if (delegatesQueuedOrRunning < maxDegreeOfParallelism)
				{
					++delegatesQueuedOrRunning;
					ThreadPool.UnsafeQueueUserWorkItem(_ => ProcessItems(), null);
				}
			}
		}

		void ProcessItems()
		{
			currentThreadIsProcessingItems = true;
			try
			{
				while (true)
				{
					Task item;
					lock (tasks)
					{
						if (tasks.Count == 0)
						{
							--delegatesQueuedOrRunning;
							break;
						}
						item = tasks.First.Value;
						tasks.RemoveFirst();
					}
					TryExecuteTask(item);
				}
			}
			finally
			{
				currentThreadIsProcessingItems = false;
			}
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			if (!currentThreadIsProcessingItems)
				return false;
			if (taskWasPreviouslyQueued && !TryDequeue(task))
				return false;
			return TryExecuteTask(task);
		}

		protected override bool TryDequeue(Task task)
		{
			lock (tasks)
				return tasks.Remove(task);
		}

		protected override IEnumerable<Task> GetScheduledTasks()
		{
			lock (tasks)
				return tasks.ToArray();
		}
	}
}
