using System.Collections.Generic;

namespace MelvaTec.Utilities {
	/// <summary>
	/// The program's settings store, kept as a binary file in the data folder: values by sub-key
	/// and name, with their types (a bool? comes back a bool?).
	/// </summary>
	public class RegistryStore {
		private readonly string fileName;
		private readonly object sync = new object();

		public RegistryStore(string fileName) {
			this.fileName = fileName;
		}

		/// <summary>
		/// The value, or null when it was never set.
		/// </summary>
		public object GetValue(string subKey, string name) {
			return GetValue(subKey, name, null);
		}

		public object GetValue(string subKey, string name, object defaultValue) {
			object value;
			return Load().TryGetValue(subKey + "\\" + name, out value) ? value : defaultValue;
		}

		public RegistryStoreKey GetSubKey(string subKey) {
			return new RegistryStoreKey(this, subKey);
		}

		public RegistryStoreKey CreateSubKey(string subKey) {
			return new RegistryStoreKey(this, subKey);
		}

		/// <summary>
		/// Stores the value; null removes it.
		/// </summary>
		internal void SetValue(string subKey, string name, object value) {
			lock (sync) {
				Dictionary<string, object> values = Load();
				if (value == null) {
					values.Remove(subKey + "\\" + name);
				} else {
					values[subKey + "\\" + name] = value;
				}
				Serialization.SaveDictionaryBinary(fileName, values);
			}
		}

		private Dictionary<string, object> Load() {
			lock (sync) {
				return Serialization.LoadDictionaryBinary<string, object>(fileName) ?? new Dictionary<string, object>();
			}
		}
	}
}
