/*
 * Lets a class carry a display name. GetName returns the name from a NameAttribute declared on the
 * type itself, not counting inherited ones, or else the type's own Name; e.g. an unmarked class
 * Foo gives "Foo".
 */
using System;

namespace MelvaTec.Utilities
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NameAttribute: Attribute
    {
        string name;
        public NameAttribute(string name)
        {
            this.name = name;
        }

        public static string GetName(Type type)
        {
            NameAttribute[] attributes = (NameAttribute[])type.GetCustomAttributes(typeof(NameAttribute), false);
            return attributes.Length == 0 ? type.Name : attributes[0].name;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
}
