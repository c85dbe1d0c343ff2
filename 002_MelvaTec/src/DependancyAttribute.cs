using System;

namespace MelvaTec {
	/// <summary>
	/// Names a module that must be initialised before the module it is declared on.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DependancyAttribute : Attribute {
		private readonly Type type;

		public DependancyAttribute(Type type) {
			this.type = type;
		}

		/// <summary>
		/// The module type depended on.
		/// </summary>
		public Type Type {
			get { return type; }
		}
	}
}
