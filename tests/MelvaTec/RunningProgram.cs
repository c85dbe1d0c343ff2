using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using MelvaTec;

namespace Tests.MelvaTec {
	/// <summary>
	/// The front end started in process once for the fixtures that drive it: its modules start
	/// once per process.
	/// </summary>
	public static class RunningProgram {
		public static MainForm Form {
			get {
				if (!ModuleManager.Current.IsInitialised) {
					Program.Start().Show();
					FrontEndTests.Pump(300);
				}
				return MainForm.Current;
			}
		}

		/// <summary>
		/// A private field of the main window.
		/// </summary>
		public static object Field(string name) {
			return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
		}

		/// <summary>
		/// Clicks the item and pumps until done (or 30 s; null: until a message box was shown). Every
		/// modal window opened meanwhile is handed to answer; one it leaves (false) is a message box,
		/// whose text is returned and which is closed.
		/// </summary>
		public static List<string> Click(BaseItem item, Func<Form, bool> answer, Func<bool> done) {
			List<string> messages = new List<string>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 200;
			timer.Tick += delegate {
				foreach (Form open in Application.OpenForms) {
					if (open != Form && open.Modal && open.Visible) {
						if (!answer(open)) {
							messages.Add(FrontEndTests.MessageText(open));
							open.Close();
						}
						return;
					}
				}
			};
			timer.Start();
			typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
			Stopwatch watch = Stopwatch.StartNew();
			while (!(done == null ? messages.Count > 0 : done()) && watch.Elapsed < TimeSpan.FromSeconds(30)) {
				FrontEndTests.Pump(50);
			}
			timer.Dispose();
			return messages;
		}

		/// <summary>
		/// Sets a setting of the front end in this test process's configuration, as Mono keeps it:
		/// System.Web's configuration hands out one collection, Mono's own makes a new one from its
		/// cached configuration on each read.
		/// </summary>
		public static void SetAppSetting(string key, string value) {
			Type manager = Type.GetType("System.Configuration.ConfigurationManager, System.Configuration, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
			PropertyInfo appSettings = manager.GetProperty("AppSettings");
			NameValueCollection settings = (NameValueCollection)appSettings.GetValue(null, null);
			if (settings == appSettings.GetValue(null, null)) {
				typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(settings, false, null);
				settings[key] = value;
				return;
			}
			object system = manager.GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			object configuration = system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system, null);
			object section = configuration.GetType().GetProperty("AppSettings").GetValue(configuration, null);
			object collection = section.GetType().GetProperty("Settings").GetValue(section, null);
			collection.GetType().GetMethod("Remove", new[] { typeof(string) }).Invoke(collection, new object[] { key });
			collection.GetType().GetMethod("Add", new[] { typeof(string), typeof(string) }).Invoke(collection, new object[] { key, value });
		}
	}
}
