namespace MelvaTec.Utilities {
	/// <summary>
	/// A sub-key of the RegistryStore.
	/// </summary>
	public class RegistryStoreKey {
		private readonly RegistryStore store;
		private readonly string name;

		internal RegistryStoreKey(RegistryStore store, string name) {
			this.store = store;
			this.name = name;
		}

		/// <summary>
		/// Stores the value; null removes it.
		/// </summary>
		public void SetValue(string valueName, object value) {
			store.SetValue(name, valueName, value);
		}
	}
}
