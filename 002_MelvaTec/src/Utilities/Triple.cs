using System;

namespace MelvaTec.Utilities
{
    /// <summary>
    /// tuple with three elements
    /// </summary>
    /// <typeparam name="T1">Type of the first object</typeparam>
    /// <typeparam name="T2">Type of the second object</typeparam>
    /// <typeparam name="T3">Type of the third object</typeparam>
    public class Triple<T1, T2, T3>
    {
        /// <summary>
        /// The first element
        /// </summary>
        public T1 First;

        /// <summary>
        /// The second element
        /// </summary>
        public T2 Second;

		/// <summary>
		/// The third element
		/// </summary>
        public T3 Third;

        /// <summary>
        /// Values are stored as given. There are no null checks.
        /// </summary>
        public Triple(T1 first, T2 second, T3 third)
        {
            First = first;
            Second = second;
            Third = third;
        }
    }
}
