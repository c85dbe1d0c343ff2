/*
 * Registers a recorder type for an assembly; Data's constructor creates one instance of each
 * registered type.
 */
using System;

namespace MelvaTec.Modules
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class RecorderAttribute : Attribute
    {
        private Type type;

        public RecorderAttribute(Type type)
        {
            this.type = type;
        }

        public Type Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
