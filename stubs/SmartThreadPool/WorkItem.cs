// Stand-in for Amib.Threading's work item: a queued callback, its state and its result.
using System;
using System.Threading;

namespace Amib.Threading {
	internal class WorkItem : IWorkItemResult {
		private readonly WorkItemCallback callback;
		private readonly object state;
		private readonly PostExecuteWorkItemCallback postExecute;
		private readonly CallToPostExecute callToPostExecute;
		private readonly ManualResetEvent done = new ManualResetEvent(false);
		private readonly object sync = new object();
		private bool started;
		private bool canceled;
		private object result;
		private Exception exception;

		public WorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecute, CallToPostExecute callToPostExecute) {
			this.callback = callback;
			this.state = state;
			this.postExecute = postExecute;
			this.callToPostExecute = callToPostExecute;
		}

		/// <summary>Runs the item on the calling pool thread, unless it was cancelled first.</summary>
		public void Execute() {
			lock (sync) {
				if (!canceled) {
					started = true;
				}
			}
			if (started) {
				try {
					result = callback(state);
				} catch (Exception e) {
					exception = e;
				}
			}
			CallPostExecute();
			done.Set();
		}

		private void CallPostExecute() {
			if (postExecute == null) {
				return;
			}
			CallToPostExecute needed = canceled ? CallToPostExecute.WhenWorkItemCanceled : CallToPostExecute.WhenWorkItemNotCanceled;
			if ((callToPostExecute & needed) == 0) {
				return;
			}
			try {
				postExecute(this);
			} catch (Exception) {
			}
		}

		public object GetResult() {
			done.WaitOne();
			if (canceled) {
				throw new WorkItemCancelException();
			}
			if (exception != null) {
				throw new WorkItemResultException("The work item threw an exception", exception);
			}
			return result;
		}

		public bool Cancel() {
			lock (sync) {
				if (started || !IsAlive) {
					return false;
				}
				canceled = true;
				return true;
			}
		}

		public bool IsAlive {
			get { return !canceled && !done.WaitOne(0); }
		}
	}
}
