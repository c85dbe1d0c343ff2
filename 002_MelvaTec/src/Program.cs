using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Windows.Forms;
using MelvaTec.Forms;
using MelvaTec.Modules;
using MelvaTec.Utilities;
using MelvaTecCommon;

namespace MelvaTec {
	/// <summary>
	/// Starts the front end and holds what the modules share.
	/// </summary>
	public static class Program {
		/// <summary>
		/// The name the running instance holds and publishes its main window under.
		/// </summary>
		public const string MutexName = "MelvaTec";

		/// <summary>
		/// The object URI of the main window for a second start.
		/// </summary>
		public const string MainFormUri = "MainForm";

		private static AppMutex mutex;
		private static IChannel channel;
		private static readonly XmlDurationConverter xmlDurationConverter = new XmlDurationConverter();
		private static readonly IndexLog indexLog = new IndexLog();
		private static readonly RegistryStore programRegistry = new RegistryStore("Registry.bin");
		private static readonly DocumentsFolder myDocuments = new DocumentsFolder();

		[STAThread]
		public static void Main() {
			Application.EnableVisualStyles();
			MainForm form = Start();
			if (form == null) {
				return;
			}
			try {
				Application.Run(form);
			} finally {
				Stop();
			}
		}

		/// <summary>
		/// A second start brings the running window forward and returns null. Otherwise this
		/// shows the splash, creates the main window, initialises the modules (the licence check
		/// first) and publishes the window; null when the licence stops the program.
		/// </summary>
		public static MainForm Start() {
			mutex = AppMutex.GetMutex(MutexName);
			if (mutex == null) {
				Log.WriteLine("MelvaTec is running already; bringing it forward");
				AppMutex.GetClientObject<IRemoteControlledForm>(MutexName, MainFormUri).RemoteShow();
				return null;
			}

			// Set before the splash's thread makes the first control: Mono posts every form's
			// asynchronous completions through the thread that did, and the splash's thread ends.
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			SplashScreen.ShowSplash();
			SplashScreen.SetText("Starting MelvaTec...");
			MainForm form = new MainForm();
			SplashScreen.SetText("Loading modules...");
			ModuleManager.Current.Initialise();
			SplashScreen.HideSplash();

			if (!ModuleManager.Current.GetModule<LicensingModule>().CanRun) {
				Log.WriteLine("The licence or trial has expired");
				form.Dispose();
				Stop();
				return null;
			}
			channel = AppMutex.MarshalServerObject(form, MutexName, MainFormUri);
			return form;
		}

		private static void Stop() {
			if (mutex != null) {
				mutex.Dispose();
				mutex = null;
			}
			// Stops accepting remote calls, as the service's Manager does, so the process can end.
			IpcChannel ipcChannel = channel as IpcChannel;
			if (ipcChannel != null) {
				ipcChannel.StopListening(null);
				channel = null;
			}
		}

		/// <summary>
		/// The modules by type; the same registry as ModuleManager.Current.GetModule.
		/// </summary>
		public static IDictionary<Type, IModule> Modules {
			get { return ModuleManager.Current.ModuleMap; }
		}

		public static ModuleManager ModuleManager {
			get { return ModuleManager.Current; }
		}

		/// <summary>
		/// The main window, which also holds the ribbon.
		/// </summary>
		public static MainForm RibbonMenu {
			get { return MelvaTec.MainForm.Current; }
		}

		public static MainForm MainForm {
			get { return MelvaTec.MainForm.Current; }
		}

		public static UserSettings Settings {
			get { return UserSettings.Current; }
		}

		public static ChannelInfoModule ChannelModule {
			get { return ChannelInfoModule.Current; }
		}

		public static RegistryStore ProgramRegistry {
			get { return programRegistry; }
		}

		public static DocumentsFolder MyDocuments {
			get { return myDocuments; }
		}

		public static XmlDurationConverter XmlDurationConverter {
			get { return xmlDurationConverter; }
		}

		public static IndexLog IndexLog {
			get { return indexLog; }
		}

		public static DebugLevel DebugLevel {
			get { return DebugLevel.None; }
		}

		/// <summary>
		/// The attributes of type T declared on the loaded assemblies.
		/// </summary>
		public static IEnumerable<T> FindAssemblyAttributes<T>() where T : Attribute {
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				foreach (T attribute in assembly.GetCustomAttributes(typeof(T), false)) {
					yield return attribute;
				}
			}
		}

		/// <summary>
		/// The type of that full name in the loaded assemblies, or null.
		/// </summary>
		public static Type FindType(string typeName) {
			return MelvaTecCommon.SystemInformation.FindType(typeName);
		}
	}
}
