using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Security.Cryptography;
using System.Text;

namespace MelvaTec {
	/// <summary>
	/// Keeps one running instance per name, and publishes or reaches that instance's object over an
	/// IPC channel whose port is the name. The instance holds a lock on &lt;name&gt;.lock in the data
	/// folder: unlike a named Mutex under Mono, every process sees the lock, and it goes when the
	/// holder exits, however it exits. Instances with data folders of their own (TALTEREL_DATA) use
	/// ports of their own, so they do not meet.
	/// </summary>
	public class AppMutex : IDisposable {
		/// <summary>
		/// The names held by this process. They are never tested through the file here, because
		/// closing any handle of the file would drop this process's lock on it.
		/// </summary>
		private static readonly Dictionary<string, AppMutex> held = new Dictionary<string, AppMutex>();

		private readonly string name;
		private FileStream file;

		private AppMutex(string name, FileStream file) {
			this.name = name;
			this.file = file;
		}

		/// <summary>
		/// Returns null when another instance already holds the name.
		/// </summary>
		public static AppMutex GetMutex(string name) {
			lock (held) {
				if (held.ContainsKey(name))
					return null;
				FileStream file = OpenLocked(name);
				if (file == null)
					return null;
				AppMutex mutex = new AppMutex(name, file);
				held.Add(name, mutex);
				return mutex;
			}
		}

		/// <summary>
		/// True while some process holds the name.
		/// </summary>
		public static bool IsRunning(string name) {
			lock (held) {
				if (held.ContainsKey(name))
					return true;
				if (!File.Exists(GetLockFile(name)))
					return false;
				FileStream file = OpenLocked(name);
				if (file == null)
					return true;
				file.Dispose();
				return false;
			}
		}

		private static string GetLockFile(string name) {
			return Path.Combine(Utility.DataFolder, name + ".lock");
		}

		/// <summary>
		/// Returns the open, locked file, or null when another process holds the lock.
		/// </summary>
		private static FileStream OpenLocked(string name) {
			Utility.CheckFolderSecurity(Utility.DataFolder);
			FileStream file = new FileStream(GetLockFile(name), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			try {
				file.Lock(0, 1);
				return file;
			} catch (IOException) {
				file.Dispose();
				return null;
			}
		}

		/// <summary>
		/// The name itself, or with TALTEREL_DATA set, the name followed by a hash of that folder.
		/// </summary>
		private static string GetPortName(string name) {
			string folder = Environment.GetEnvironmentVariable(Utility.DataFolderVariable);
			if (string.IsNullOrEmpty(folder))
				return name;
			using (MD5 md5 = MD5.Create())
				return name + "-" + BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(folder)), 0, 4).Replace("-", "");
		}

		/// <summary>
		/// Publishes the object as ipc://port/objectUri (see GetPortName) and returns the channel it
		/// listens on.
		/// </summary>
		public static IChannel MarshalServerObject(MarshalByRefObject obj, string name, string objectUri) {
			IpcChannel channel = RegisterChannel(GetPortName(name));
			RemotingServices.Marshal(obj, objectUri);
			return channel;
		}

		/// <summary>
		/// Returns a proxy of the object published as ipc://port/objectUri. A process without a
		/// channel of its own gets one first, with a port of its own, so that the other side can call
		/// back into it (events, objects passed by reference).
		/// </summary>
		public static T GetClientObject<T>(string name, string objectUri) {
			lock (held) {
				bool registered = false;
				foreach (IChannel channel in ChannelServices.RegisteredChannels)
					registered |= channel is IpcChannel;
				if (!registered)
					RegisterChannel(name + "Client" + Process.GetCurrentProcess().Id);
			}
			return (T)Activator.GetObject(typeof(T), "ipc://" + GetPortName(name) + "/" + objectUri);
		}

		/// <summary>
		/// Any type may cross the channel (TypeFilterLevel.Full), and on Windows every user's process
		/// may use it, since the service and the front end run as different users.
		/// </summary>
		private static IpcChannel RegisterChannel(string portName) {
			IDictionary properties = new Hashtable();
			properties["portName"] = portName;
			// Channel names must differ within a process, which may both publish and reach objects.
			properties["name"] = portName;
			if (Environment.OSVersion.Platform != PlatformID.Unix)
				properties["authorizedGroup"] = "Everyone";
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
			IpcChannel channel = new IpcChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider);
			ChannelServices.RegisterChannel(channel, false);
			return channel;
		}

		public void Dispose() {
			lock (held) {
				if (file != null) {
					file.Dispose();
					file = null;
					held.Remove(name);
				}
			}
		}
	}
}
