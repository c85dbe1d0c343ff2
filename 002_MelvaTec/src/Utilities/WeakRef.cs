using System;

namespace MelvaTec.Utilities
{
	/// <summary>
	/// A generic type-safe wrapper around WeakReference.
	/// </summary>
	/// <typeparam name="T">The type of target.</typeparam>
	/// <remarks>
	/// Another way of doing this is kind of an inverse of this:
	/// A weak reference to the object is stored in the Target and you create serialization data
	/// (using the ISerializable interface) out of it.
	/// </remarks>
	public class WeakRef<T> : WeakReference where T : class
	{
		/// <summary>
		/// Initializes a new instance of <see cref="WeakRef%lt;T%gt;"/>.
		/// </summary>
		/// <param name="target">Target to reference (or null).</param>
		public WeakRef(T target) : base(target)
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="WeakRef&lt;T&gt;"/>.
		/// </summary>
		/// <param name="target">Target to reference (or null)</param>
		/// <param name="trackResurrection">true to track to resurrection (see WeakReference class documentation)</param>
		public WeakRef(T target, bool trackResurrection)
			: base(target, trackResurrection)
		{
		}

		/// <summary>
		/// Gets/sets the reference target.
		/// </summary>
		/// <remarks>
		/// Setting to null means the target cannot be resurected.
		/// </remarks>
		public new T Target
		{
			get
			{
				return null;
			}
			set
			{
				
			}
		}
	}
}
