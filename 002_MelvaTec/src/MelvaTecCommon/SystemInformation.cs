using System;
using System.Collections.Generic;
using System.Reflection;
using MelvaTec;

namespace MelvaTecCommon {
	/// <summary>
	/// Finds the plug-in types of the program.
	/// </summary>
	public static class SystemInformation {
		/// <summary>
		/// The concrete types implementing interfaceType that the loaded assemblies register with
		/// [assembly: Module], followed by the types named in extraTypeNames. Each type comes once.
		/// </summary>
		public static IEnumerable<Type> GetPlugInList(Type interfaceType, string[] extraTypeNames) {
			List<Type> result = new List<Type>();
			foreach (ModuleAttribute module in Program.FindAssemblyAttributes<ModuleAttribute>()) {
				AddPlugIn(result, interfaceType, module.Type);
			}
			foreach (string name in extraTypeNames) {
				AddPlugIn(result, interfaceType, FindType(name));
			}
			return result;
		}

		/// <summary>
		/// The type of that full name in any loaded assembly, or null.
		/// </summary>
		public static Type FindType(string fullName) {
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type type = assembly.GetType(fullName, false);
				if (type != null) {
					return type;
				}
			}
			return null;
		}

		private static void AddPlugIn(List<Type> list, Type interfaceType, Type type) {
			if (type != null && !type.IsAbstract && interfaceType.IsAssignableFrom(type) && !list.Contains(type)) {
				list.Add(type);
			}
		}
	}
}
