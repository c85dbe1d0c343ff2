using System;

namespace MelvaTec.Utilities
{
	/// <summary>
	/// tuple with four elements.
	/// </summary>
	/// <typeparam name="T1">Type of the first object</typeparam>
	/// <typeparam name="T2">Type of the second object</typeparam>
	/// <typeparam name="T3">Type of the third object</typeparam>
	/// <typeparam name="T4">Type of the fourth object</typeparam>
    public class Tuple4<T1, T2, T3, T4>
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
        /// The fourth element
        /// </summary>
        public T4 Fourth;

        /// <summary>
        /// Values are stored as given. Equality stays by reference, because Equals is not
        /// overridden.
        /// </summary>
        public Tuple4(T1 first, T2 second, T3 third, T4 fourth)
        {
            First = first;
            Second = second;
            Third = third;
            Fourth = fourth;
        }
    }
}
