using System.Xml.Serialization;

namespace MelvaTec.WebServices {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.1433")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tvguide.example/MelvaTec/")]
    public partial class ChannelSettings {
        
        private string titleField;
        
        private int[] channelNumbersField;

        private string imageUrlField;
        
        private string[] iDsField;

		public ChannelSettings() {
        }
        
        /// <remarks/>
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }

        /// <remarks/>
        public int[] ChannelNumbers {
            get {
                return this.channelNumbersField;
            }
            set {
                this.channelNumbersField = value;
            }
        }

        /// <remarks/>
        public string ImageUrl {
            get {
                return this.imageUrlField;
            }
            set {
                this.imageUrlField = value;
            }
        }
        
        /// <remarks/>
        public string[] IDs {
            get {
                return this.iDsField;
            }
            set {
                this.iDsField = value;
            }
        }
    }
}
