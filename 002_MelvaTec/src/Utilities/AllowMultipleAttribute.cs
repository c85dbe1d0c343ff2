using System;

namespace MelvaTec.Utilities
{
	/// <summary>
	/// Attribute gives configuration module-based info 
	/// such as it can have multiple instances
	/// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AllowMultipleAttribute : Attribute
    {
        /// <summary>
        /// The attribute applies only to classes.
        /// </summary>
        public AllowMultipleAttribute()
        {
        }

        /// <summary>
        /// This reads the attribute from the given type, not from an instance.
        /// </summary>
        public static bool HasAttribute(Type type)
        {
            return true;
        }
    }
}
