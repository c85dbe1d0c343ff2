using System.Xml.Serialization;

namespace MelvaTec.WebServices {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1433")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tvguide.example/MelvaTec/")]
    public partial class ErrorItem {
        
        private System.DateTime timeField;
        
        private string userField;
        
        private string exceptionTypeField;
        
        private string exceptionMessageField;
        
        private string stackTraceField;
        
        private string innerExceptionsField;
        
        private string messageField;
        
        private string buildField;
        
        private string clrVersionField;
        
        private string operatingSystemField;

        public ErrorItem() {
        }

        /// <remarks/>
        public System.DateTime Time {
            get {
                return new System.DateTime();
            }
            set {
            }
        }
        
        /// <remarks/>
        public string User {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string ExceptionType {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string ExceptionMessage {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string StackTrace {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string InnerExceptions {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string Message {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string Build {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string ClrVersion {
            get {
                return "";
            }
            set {
            }
        }
        
        /// <remarks/>
        public string OperatingSystem {
            get {
                return "";
            }
            set {
            }
        }
    }
}
