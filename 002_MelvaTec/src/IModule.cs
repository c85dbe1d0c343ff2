using System.Windows.Forms;

namespace MelvaTec {
	/// <summary>
	/// A part of the application that the ModuleManager creates, initialises and shuts down.
	/// Dependencies on other modules are declared with [Dependancy] on the class; a module needs
	/// a public parameterless constructor.
	/// </summary>
	public interface IModule {
		/// <summary>
		/// Runs once at start, after the modules it depends on.
		/// </summary>
		void Initialise();

		/// <summary>
		/// Runs once when the application closes.
		/// </summary>
		void Shutdown();

		/// <summary>
		/// The module's options page, or null when it has none.
		/// </summary>
		Control GetConfig();
	}
}
