using System;

namespace MelvaTec.Utilities
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NameAttribute: Attribute
    {
        string name;
        /// <summary>
        /// The constructor takes the display name the attribute carries.
        /// </summary>
        public NameAttribute(string name)
        {
        }

        /// <summary>
        /// This resolves the name from a type's NameAttribute.
        /// </summary>
        public static string GetName(Type type)
        {
            return "";
        }

        public string Name
        {
            get
            {
                return "";
            }
            set
            {
            }
        }
    }
}
