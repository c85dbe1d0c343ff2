namespace CalneRix.CardObjects
{
	/// <summary>
	/// The service's handle on a Viewer that runs in a card helper.
	/// </summary>
	public class ViewerProxy : CardObjectProxy
	{
		private readonly Viewer viewer;

		public ViewerProxy(Viewer viewer)
			: base(viewer, viewer.ID)
		{
			this.viewer = viewer;
		}

		public bool Start()
		{
			return viewer.Start();
		}
	}
}
