using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NormelorUtilities;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using MelvaTec.Data;
using NorveRa;
using MelvaTec.Modules;
using MelvaTec.Modules.Configuration.Channels;

namespace MelvaTec
{
    /// <summary>
    /// The type is marked [Serializable]. Renaming or retyping its fields changes the stored form.
    /// </summary>
    [Serializable]
    [Dependancy(typeof(Modules.ContextModule))]
    public class UserSettings : IModule
    {
        #region Class data

        private Data data;
		private bool? minimiseToTray;
        private List<MelvaTec.Data.Channel> channels;
        private List<Network> networks;
        private string country;
        private string region;
        /// <summary>
        /// A null here means no value has been set on this instance.
        /// </summary>
        private float? dragRate, scheduleFontSize;

        #endregion

        public UserSettings()
        {
        }

        public static UserSettings Current
        {
            get
            {
                return null;
            }
        }

        #region IModule Members

        public void Initialise()
        {
        }

        public void Shutdown()
        {
        }

        public void SaveNetworks()
        {
        }

        #endregion

        #region IModule Members
        public Control GetConfig()
        {
            return null;
        }
        #endregion


        public bool MinimiseToTray
		{
			get
			{
				return true;
			}
			set
			{
                
			}
		}

        public List<MelvaTec.Data.Channel> Channels
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public IEnumerable<Channel> VisibleChannels
        {
            get
            {
                return null;
            }
        }

        public List<Network> Networks
        {
            get
            {
                return null;
            }
        }

        public string Country
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        public string Region
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        public float DragRate
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        public float ScheduleFontSize
        {
            get
            {
                return 0;
            }
            set
            {

            }
        }

        public bool TryFindChannel(string name, out Channel channel)
        {
            channel = null;
            return false;
        }

        public bool HasChannel(string name)
        {
            return true;
        }

        public Channel FindChannel(string name)
        {
            return null;
        }

        public Service FindService(Guid id)
        {
            return null;
        }

        /// <summary>
        /// This nested type is the serializable snapshot. Its fields mirror the fields of the outer
        /// class.
        /// </summary>
        [Serializable]
        public class Data
        {
            private bool minimiseToTray;

            private List<MelvaTec.Data.Channel> channels;

            /// <summary>
            /// BinaryFormatter does not run field initializers when deserializing, so a loaded
            /// instance can hold null here.
            /// </summary>
            private List<Network> networks = new List<Network>();

            /// <summary>
            /// [OptionalField] lets data saved before this field existed still deserialize. The
            /// field is then left null.
            /// </summary>
            [OptionalField]
            private string country;

            [OptionalField]
            private string region;

			public Data()
			{

			}

            public bool MinimiseToTray
            {
                get
                {
                    return true;
                }
                set
                {
                    
                }
            }

            public List<MelvaTec.Data.Channel> Channels
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }

            public List<Network> Networks
            {
                get
                {
                    return null;
                }
                set
                {
                }
            }

            public string Country
            {
                get
                {
                    return "";
                }
                set
                {
                }
            }

            public string Region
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
}
