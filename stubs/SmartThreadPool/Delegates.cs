// Stand-in for Amib.Threading's delegates and enums (WorkItemCallback, PostExecuteWorkItemCallback, CallToPostExecute).
namespace Amib.Threading {
	/// <summary>The work of a work item; its return value is the item's result.</summary>
	public delegate object WorkItemCallback(object state);

	/// <summary>Runs after a work item, on the same pool thread.</summary>
	public delegate void PostExecuteWorkItemCallback(IWorkItemResult workItemResult);

	/// <summary>When the post-execute callback runs.</summary>
	public enum CallToPostExecute {
		Never = 0,
		WhenWorkItemCanceled = 1,
		WhenWorkItemNotCanceled = 2,
		Always = WhenWorkItemCanceled | WhenWorkItemNotCanceled
	}
}
