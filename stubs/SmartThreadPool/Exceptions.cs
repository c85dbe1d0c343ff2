// Stand-in for Amib.Threading's exceptions thrown by IWorkItemResult.GetResult.
using System;

namespace Amib.Threading {
	/// <summary>GetResult of a cancelled work item.</summary>
	public class WorkItemCancelException : Exception {
		public WorkItemCancelException() : base("The work item was cancelled") {
		}
	}

	/// <summary>GetResult of a work item that threw; the item's exception is the inner one.</summary>
	public class WorkItemResultException : Exception {
		public WorkItemResultException(string message, Exception inner) : base(message, inner) {
		}
	}
}
