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
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        /// <remarks/>
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
        
        /// <remarks/>
        public string ExceptionType {
            get {
                return this.exceptionTypeField;
            }
            set {
                this.exceptionTypeField = value;
            }
        }
        
        /// <remarks/>
        public string ExceptionMessage {
            get {
                return this.exceptionMessageField;
            }
            set {
                this.exceptionMessageField = value;
            }
        }
        
        /// <remarks/>
        public string StackTrace {
            get {
                return this.stackTraceField;
            }
            set {
                this.stackTraceField = value;
            }
        }
        
        /// <remarks/>
        public string InnerExceptions {
            get {
                return this.innerExceptionsField;
            }
            set {
                this.innerExceptionsField = value;
            }
        }
        
        /// <remarks/>
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        /// <remarks/>
        public string Build {
            get {
                return this.buildField;
            }
            set {
                this.buildField = value;
            }
        }
        
        /// <remarks/>
        public string ClrVersion {
            get {
                return this.clrVersionField;
            }
            set {
                this.clrVersionField = value;
            }
        }
        
        /// <remarks/>
        public string OperatingSystem {
            get {
                return this.operatingSystemField;
            }
            set {
                this.operatingSystemField = value;
            }
        }
    }
}
