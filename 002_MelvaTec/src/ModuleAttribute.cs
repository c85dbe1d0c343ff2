/*
 * An assembly-level attribute, which can be repeated, that names a module type and optionally the
 * types it depends on; the one-argument constructor leaves DependsOn null.
 */
using System;


namespace MelvaTec {
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ModuleAttribute : Attribute {
        public ModuleAttribute(Type type) {
            this.type = type;
        }
        public ModuleAttribute(Type type, params Type[] dependsOn) {
            this.type = type;
            this.dependsOn = dependsOn;
        }

        private Type type;
        public Type Type {
            get { return type; }
            set { type = value; }
        }

        private Type[] dependsOn;
        public Type[] DependsOn {
            get { return dependsOn; }
            set { dependsOn = value; }
        }
    }
}
