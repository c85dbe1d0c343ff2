// Stand-in for Amib.Threading's IWorkItemResult: the handle of a queued work item.
namespace Amib.Threading {
	public interface IWorkItemResult {
		/// <summary>Waits for the item to end and returns its result; rethrows what the item threw.</summary>
		object GetResult();

		/// <summary>Cancels an item that has not started yet; returns false once it has started.</summary>
		bool Cancel();

		/// <summary>True until the item has ended or was cancelled.</summary>
		bool IsAlive { get; }
	}
}
