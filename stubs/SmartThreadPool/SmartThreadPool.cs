// Stand-in for Amib.Threading's SmartThreadPool: a queue served by up to MaxWorkerThreads threads of its own.
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading {
	public class SmartThreadPool {
		/// <summary>The library's default number of worker threads.</summary>
		private const int MaxWorkerThreads = 25;

		private readonly Queue<WorkItem> queue = new Queue<WorkItem>();
		private readonly object sync = new object();
		private bool started;
		private int threads;
		private int idleThreads;
		private int inUse;

		public SmartThreadPool(STPStartInfo startInfo) {
			started = !startInfo.StartSuspended;
		}

		/// <summary>Starts a suspended pool; the work held so far begins.</summary>
		public void Start() {
			lock (sync) {
				started = true;
				Dispatch();
			}
		}

		public IWorkItemResult QueueWorkItem(WorkItemCallback callback) {
			return QueueWorkItem(callback, null);
		}

		public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state) {
			return QueueWorkItem(callback, state, null, CallToPostExecute.Never);
		}

		public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecuteWorkItemCallback, CallToPostExecute callToPostExecute) {
			WorkItem item = new WorkItem(callback, state, postExecuteWorkItemCallback, callToPostExecute);
			lock (sync) {
				queue.Enqueue(item);
				Dispatch();
			}
			return item;
		}

		/// <summary>Items waiting for a thread or running now.</summary>
		public int WorkItemsCount {
			get { lock (sync) { return queue.Count + inUse; } }
		}

		/// <summary>True when nothing waits and nothing runs.</summary>
		public bool IsIdle {
			get { lock (sync) { return queue.Count == 0 && inUse == 0; } }
		}

		/// <summary>Blocks until the pool is idle. A suspended pool holding work never becomes idle.</summary>
		public void WaitForIdle() {
			lock (sync) {
				while (queue.Count > 0 || inUse > 0) {
					Monitor.Wait(sync);
				}
			}
		}

		/// <summary>Called under the lock: wakes an idle thread or starts one for the queued work.</summary>
		private void Dispatch() {
			if (!started || queue.Count == 0) {
				return;
			}
			if (idleThreads > 0) {
				Monitor.PulseAll(sync);
				return;
			}
			if (threads < MaxWorkerThreads) {
				threads++;
				Thread thread = new Thread(Work);
				thread.IsBackground = true;
				thread.Name = "SmartThreadPool";
				thread.Start();
			}
		}

		private void Work() {
			while (true) {
				WorkItem item;
				lock (sync) {
					while (queue.Count == 0) {
						idleThreads++;
						Monitor.Wait(sync);
						idleThreads--;
					}
					item = queue.Dequeue();
					inUse++;
				}
				try {
					item.Execute();
				} finally {
					lock (sync) {
						inUse--;
						Monitor.PulseAll(sync);
					}
				}
			}
		}
	}
}
