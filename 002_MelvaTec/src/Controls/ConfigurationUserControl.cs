using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace MelvaTec.Controls {
	/// <summary>
	/// Base class for a configuration user control
	/// </summary>
	public class ConfigurationUserControl : UserControl, IConfigurationControl {
		/// <summary>
		/// Backing flag for unsaved changes. It is private, so derived pages change it only through
		/// SetDirty.
		/// </summary>
		private bool isDirty;

		/// <summary>
		/// Initialises the instance of the IConfigurationControl control with an array
		/// of parameters that can be used by the control to initialise itself throughout
		/// the life-cycle of the IConfigurationControl instance.
		/// </summary>
		/// <param name="paramaters">The parameters.</param>
		public virtual void Initialise(Dictionary<string, object> paramaters)
		{
		}

		/// <summary>
		/// Indicates whether the data has been modified since a call
		/// to the <see cref="Save"/> method or since the control
		/// was created.
		/// </summary>
		/// <returns>True if data has been modified; otherwise false.
		/// </returns>
		public virtual bool IsDirty
		{
			get { return isDirty; }
		}

		/// <summary>
		/// Protected so that only derived pages alter the dirty state. IsDirty is virtual, so a
		/// page may also work out its dirty state from its own data.
		/// </summary>
		protected void SetDirty(bool value)
		{
			if (isDirty == value)
				return;
			isDirty = value;
			OnPropertyChanged("IsDirty");
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Persists the data held by the control
		/// </summary>
		public virtual void Save()
		{
			SetDirty(false);
		}
	}
}
