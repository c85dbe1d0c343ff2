using System.Collections.Generic;
using System.ComponentModel;

namespace MelvaTec.Controls {
	/// <summary>
	/// An options page of the configuration dialog.
	/// </summary>
	public interface IConfigurationControl : INotifyPropertyChanged {
		/// <summary>
		/// Gives the page its parameters.
		/// </summary>
		void Initialise(Dictionary<string, object> paramaters);

		/// <summary>
		/// True when the page has unsaved changes.
		/// </summary>
		bool IsDirty { get; }

		/// <summary>
		/// Saves the page's changes.
		/// </summary>
		void Save();
	}
}
