using System;

namespace MelvaTec {
	/// <summary>
	/// A remotable object whose lease never runs out, so the service's objects and the card helpers'
	/// objects stay reachable however long nobody calls them.
	/// </summary>
	public class EndlessMarshalByRefObject : MarshalByRefObject {
		public override object InitializeLifetimeService() {
			return null;
		}
	}
}
