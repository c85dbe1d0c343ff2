using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Amib.Threading;
using MelvaTec.Forms;
using MelvaTecCommon;
using MelvaTec.Controls;
using Control = System.Windows.Forms.Control;

namespace MelvaTec {
	/// <summary>
	/// A manager for the application's modules.
	/// This will locate, instantiate and dispose of the modules.
	/// </summary>
	public class ModuleManager {
		#region ThreadPoolItem class

		/// <summary>
		/// Holds a work item's arguments so it can be queued later when the pool is paused.
		/// </summary>
		private class ThreadPoolItem {
			private readonly WorkItemCallback callback;
			private readonly object state;
			private readonly PostExecuteWorkItemCallback postExecuteWorkItemCallback;
			private readonly CallToPostExecute callToPostExecute;
			private readonly ProgressInfo progressInfo;
			private EndlessProgressForm form;

			public ThreadPoolItem(WorkItemCallback callback, object state) {
				this.callback = callback;
				this.state = state;
			}

			public ThreadPoolItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecuteWorkItemCallback, CallToPostExecute callToPostExecute) {
				this.callback = callback;
				this.state = state;
				this.postExecuteWorkItemCallback = postExecuteWorkItemCallback;
				this.callToPostExecute = callToPostExecute;
				this.progressInfo = null;
			}

			public ThreadPoolItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecuteWorkItemCallback, CallToPostExecute callToPostExecute, ProgressInfo progressInfo) {
				this.callback = callback;
				this.state = state;
				this.postExecuteWorkItemCallback = postExecuteWorkItemCallback;
				this.callToPostExecute = callToPostExecute;
				this.progressInfo = progressInfo;
			}

			/// <summary>
			/// With a ProgressInfo this shows a modal dialog and blocks the calling thread until
			/// the work ends or is cancelled.
			/// </summary>
			public void Queue(SmartThreadPool threadPool) {
				if (progressInfo != null) {
					QueueWithProgress(threadPool, callback, state, postExecuteWorkItemCallback, callToPostExecute);
					return;
				}
				if (postExecuteWorkItemCallback != null) {
					threadPool.QueueWorkItem(callback, state, postExecuteWorkItemCallback, callToPostExecute);
					return;
				}
				threadPool.QueueWorkItem(callback, state);
			}

			/// <summary>
			/// The completion handler is always called. Here postExecuteWorkItemCallback runs for
			/// every outcome, whatever callToPostExecute says, and then the dialog closes.
			/// </summary>
			public void QueueWithProgress(SmartThreadPool threadPool, WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecuteWorkItemCallback, CallToPostExecute callToPostExecute) {
				bool isCancelled = false;

				form = new EndlessProgressForm(progressInfo);
				form.Cancelled += form_Cancelled;
				// Runs after form_Cancelled, so progressInfo.IsCancelled is already true when the
				// dialog closes.
				form.Cancelled += delegate {
					isCancelled = true;
					if (form != null) {
						form.CloseSafe();
					}
				};

				IWorkItemResult workItem = threadPool.QueueWorkItem(callback, state, threadPool_Complete, CallToPostExecute.Always);
				form.ShowDialog();

				// The work item is asked to cancel only after ShowDialog has returned.
				if (isCancelled) {
					workItem.Cancel();
				}
			}

			private void form_Cancelled(object sender, EventArgs e) {
				progressInfo.OnCancelled();
			}

			private void threadPool_Complete(IWorkItemResult result) {
				if (postExecuteWorkItemCallback != null) {
					postExecuteWorkItemCallback(result);
				}
				if (form != null) {
					form.CloseSafe();
				}
			}
		}

		#endregion

		private static readonly ModuleManager current;
		private bool isShutdown;
		private bool isInitialised;
		private bool threadPoolPaused;
		private Queue<ThreadPoolItem> pausedThreadItems;
		private readonly SmartThreadPool threadPool;

		private readonly Dictionary<Type, IModule> modules;

		static ModuleManager() {
			current = new ModuleManager();
		}

		public ModuleManager() {
			modules = new Dictionary<Type, IModule>();

			// The thread pool only starts once the modules have been initialised
			STPStartInfo startInfo = new STPStartInfo();
			// Work queued before Initialise is held by the pool and runs only once
			// threadPool.Start is called.
			startInfo.StartSuspended = true;
			threadPool = new SmartThreadPool(startInfo);
		}

		public static ModuleManager Current {
			get { return current; }
		}

		public bool IsShutdown {
			get { return isShutdown; }
		}

		public bool IsInitialised {
			get { return isInitialised; }
		}

		/// <summary>
		/// Returns a snapshot in module order. Changing it does not affect the manager.
		/// </summary>
		public List<IModule> Modules {
			get { return new List<IModule>(modules.Values); }
		}

		/// <summary>
		/// The modules by type: the registry itself, not a snapshot.
		/// </summary>
		public IDictionary<Type, IModule> ModuleMap {
			get { return modules; }
		}

		/// <summary>
		/// The pool the modules' background work runs on.
		/// </summary>
		public SmartThreadPool Pool {
			get { return threadPool; }
		}

		/// <summary>
		/// While paused, new work is kept in pausedThreadItems instead of reaching the pool; work
		/// held by an earlier pause stays held.
		/// </summary>
		public void PauseThreadPool(string reason) {
			threadPoolPaused = true;
			pausedThreadItems = pausedThreadItems ?? new Queue<ThreadPoolItem>();
		}

		/// <summary>
		/// Held items are queued in the order they were added.
		/// </summary>
		public void ResumeThreadPool() {
			threadPoolPaused = false;
			if (pausedThreadItems == null) {
				return;
			}
			while (pausedThreadItems.Count > 0) {
				ThreadPoolItem item = pausedThreadItems.Dequeue();
				item.Queue(threadPool);
			}
			pausedThreadItems = null;
		}

		public void QueueWorkItem(WorkItemCallback callback, object state) {
			ThreadPoolItem threadPoolItem = new ThreadPoolItem(callback, state);
			QueueWorkItem(threadPoolItem);
		}

		public void QueueWorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecuteWorkItemCallback, CallToPostExecute callToPostExecute) {
			ThreadPoolItem threadPoolItem = new ThreadPoolItem(callback, state, postExecuteWorkItemCallback, callToPostExecute);
			QueueWorkItem(threadPoolItem);
		}

		public void QueueWorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecuteWorkItemCallback, CallToPostExecute callToPostExecute, ProgressInfo progressInfo) {
			ThreadPoolItem threadPoolItem = new ThreadPoolItem(callback, state, postExecuteWorkItemCallback, callToPostExecute, progressInfo);
			QueueWorkItem(threadPoolItem);
		}

		/// <summary>
		/// Blocks until the callback has returned or thrown, or the work was cancelled before it
		/// started. With a paused or not yet started pool it waits until the work runs. With
		/// progressInfo the dialog is shown first. What the callback threw, or the cancellation, is
		/// thrown here by the work item's GetResult.
		/// </summary>
		public void RunInBackground(EventHandler callback, ProgressInfo progressInfo) {
			using (AutoResetEvent e = new AutoResetEvent(false)) {
				IWorkItemResult result = null;
				QueueWorkItem(delegate(object state) {
					callback(state, EventArgs.Empty);
					return null;
				}, progressInfo, delegate(IWorkItemResult ended) {
					result = ended;
					e.Set();
				}, CallToPostExecute.Always, progressInfo);
				e.WaitOne();
				result.GetResult();
			}
		}

		private void QueueWorkItem(ThreadPoolItem threadPoolItem) {
			if (threadPoolPaused) {
				if (pausedThreadItems == null) {
					pausedThreadItems = new Queue<ThreadPoolItem>();
				}
				pausedThreadItems.Enqueue(threadPoolItem);
				return;
			}
			threadPoolItem.Queue(threadPool);
		}

		#region Module Management

		/// <summary>
		/// Fires when a module is added to the ModuleManager.
		/// </summary>
		public event EventHandler<ModuleEventArgs> ModuleAdded;

		/// <summary>
		/// Locates and instantiates the application's modules.
		/// </summary>
		public void Initialise() {
			// Runs once; later calls return at once.
			if (isInitialised) {
				return;
			}

			// Modules are created and ordered before the pool starts. The pool starts before
			// Initialize, so work queued by modules there runs straight away.
			CreateModules();
			isInitialised = true;

			// Initialise has completed
			threadPool.Start();

			// Initialize the modules (provide them an object to talk to the main application)
			foreach (IModule module in modules.Values) {
				module.Initialise();
				Log.WriteLine("Module {0} initialised", module.GetType().Name);
			}
		}

		/// <summary>
		/// Puts CoreModule and its dependencies first, then every other module after its
		/// dependencies, each once. E.g. Core, A and B, with A depending on B, give Core, B, A.
		/// Throws if CoreModule was not loaded.
		/// </summary>
		private IList<IModule> GetModulesOrder(IEnumerable<IModule> modules) {
			List<IModule> sortedModules = new List<IModule>();
			IList<IModule> unsortedModules = new List<IModule>(modules);

			// First add the core module and all its dependent modules.
			IModule coreModule = FindModule(unsortedModules, typeof(CoreModule));
			if (coreModule == null) {
				throw new Exception("Core module is missing");
			}
			OrderedAddModule(sortedModules, unsortedModules, coreModule);

			// Now add the rest of the modules and their dependent modules.
			foreach (IModule module in modules) {
				OrderedAddModule(sortedModules, unsortedModules, module);
			}

			return sortedModules;
		}

		/// <summary>
		/// Each module is taken from sourceList when it is first reached, so a dependency on a
		/// module already being added (a cycle) is not followed again.
		/// </summary>
		private void OrderedAddModule(List<IModule> targetList, IList<IModule> sourceList, IModule module) {
			if (!sourceList.Remove(module)) {
				return;
			}
			if (GetDependsOn(module) != null) {
				foreach (Type childModuleType in GetDependsOn(module)) {
					// A module listing itself is skipped here; others already reached are not found.
					if (childModuleType == module.GetType()) {
						continue; // Avoid infinite loop.
					}
					IModule childModule = FindModule(sourceList, childModuleType);

					// Dependencies that were not loaded are ignored.
					if (childModule != null) {
						OrderedAddModule(targetList, sourceList, childModule);
					}
				}
			}

			if (targetList.Contains(module) == false) {
				targetList.Add(module);
			}
		}

		/// <summary>
		/// The module types named by the module's [Dependancy] attributes.
		/// </summary>
		private static IEnumerable<Type> GetDependsOn(IModule module) {
			foreach (DependancyAttribute dependancy in module.GetType().GetCustomAttributes(typeof(DependancyAttribute), true)) {
				yield return dependancy.Type;
			}
		}

		private static IModule FindModule(IEnumerable<IModule> sourceList, Type type) {
			foreach (IModule module in sourceList) {
				if (module.GetType() == type) {
					return module;
				}
			}
			return null;
		}

		private void CreateModules() {
			string[] moduleTypes = {
				typeof(CoreModule).FullName
			};

			// Create and load the modules.
			foreach (Type moduleType in SystemInformation.GetPlugInList(typeof(IModule), moduleTypes)) {
				// Each plug-in type needs a public parameterless constructor. A type listed twice
				// makes Add throw.
				IModule module = (IModule)Activator.CreateInstance(moduleType);
				modules.Add(moduleType, module);
			}

			// Order the modules
			IList<IModule> orderedModules = GetModulesOrder(modules.Values);
			// Rebuilt in dependency order. Initialise and Shutdown walk modules.Values expecting
			// that order.
			modules.Clear();
			foreach (IModule module in orderedModules) {
				modules.Add(module.GetType(), module);
			}

			// Fire the module added event on all modules.
			foreach (IModule module in modules.Values) {
				// ModuleAdded fires in the same order. Handlers must be attached before
				// Initialise.
				OnModuleAdded(module);
			}
		}

		/// <summary>
		/// Ensures all modules have been shutdown correctly.
		/// </summary>
		public void Shutdown() {
			// isShutdown is set before any module's Shutdown runs.
			isShutdown = true;
			foreach (IModule module in Modules) {
				module.Shutdown();
			}
		}

		public T GetModule<T>() where T : IModule, new() {
			// Exact type lookup. Throws KeyNotFoundException if T was not loaded.
			return (T)modules[typeof(T)];
		}

		/// <summary>
		/// The module's options page in a configuration dialog; null when the module has none.
		/// </summary>
		public object GetModuleConfiguration(Type moduleType) {
			Control config = modules[moduleType].GetConfig();
			return config == null ? null : new ConfigurationDialog(config);
		}

		/// <summary>
		/// Writes an exception a module caught to the log.
		/// </summary>
		public void CheckException(Exception e) {
			Log.WriteLine("{0}: {1}", e.GetType().Name, e.Message);
		}

		protected void OnModuleAdded(IModule module) {
			if (ModuleAdded != null) {
				ModuleAdded(this, new ModuleEventArgs(module));
			}
		}

		public bool IsCoreModule(IModule module) {
			return module.GetType() == typeof(CoreModule);
		}

		#region ModuleEventArgs class

		public class ModuleEventArgs : EventArgs {
			private readonly IModule module;

			public ModuleEventArgs(IModule module) {
				this.module = module;
			}

			public IModule Module {
				get { return module; }
			}
		}

		#endregion
		#endregion
	}
}
