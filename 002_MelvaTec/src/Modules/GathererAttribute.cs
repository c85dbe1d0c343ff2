using System;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Registers a data gatherer type with the assembly
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class GathererAttribute : Attribute
    {
        private Type type;

        /// <summary>
        /// Create a new GathererAttribute
        /// </summary>
        /// <param name="type">The gatherer type</param>
        public GathererAttribute(Type type)
        {
            // AllowMultiple lets one assembly register several gatherer types, each in its own
            // attribute.
            this.type = type;
        }

        /// <summary>
        /// The gatherer type
        /// </summary>
        public Type Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
