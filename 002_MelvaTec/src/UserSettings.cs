/*
 * Keeps the user's preferences, saved networks and channels as a program module stored in the
 * binary file UserSettings.bin in the data folder. Initialise loads the stored Data, or starts
 * fresh when there is no file, and must run before any property is read, since every getter falls
 * back to data. Setters only record a pending value in the outer fields. Shutdown copies the
 * values that were set into data and writes the file, while SaveNetworks writes it at once. Unless
 * Channels has been set, Channels and Networks hand out data's own lists, so changes made to those
 * lists reach the file on the next save.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using MelvaTec.Data;
using NorveRa;
using MelvaTec.Modules;
using MelvaTec.Utilities;

namespace MelvaTec
{
    [Serializable]
    [Dependancy(typeof(Modules.ContextModule))]
    public class UserSettings : IModule
    {
        /// <summary>
        /// The file in the data folder the settings are kept in.
        /// </summary>
        public const string FileName = "UserSettings.bin";

        #region Class data

        private Data data;
		/// <summary>
		/// Null, or no value, means not changed in this session: the getters then read data, and
		/// Shutdown leaves data's value alone. A null set through Channels, Country or Region
		/// therefore cannot clear a stored value.
		/// </summary>
		private bool? minimiseToTray;
        private List<MelvaTec.Data.Channel> channels;
        private List<Network> networks;
        private string country;
        private string region;
        private float? dragRate, scheduleFontSize;

        #endregion

        public UserSettings()
        {
        }

        public static UserSettings Current
        {
            get
            {
                // The instance registered with Program.Modules under this type; the cast throws if
                // an object of another type is registered there.
                return (UserSettings)Program.Modules[typeof(UserSettings)];
            }
        }

        #region IModule Members

        public void Initialise()
        {
            // LoadBinary gives null when the file does not exist, and then the defaults of a new
            // Data are used.
            data = Serialization.LoadBinary<Data>(FileName) ?? new Data();
        }

        public void Shutdown()
        {
            if (minimiseToTray.HasValue)
                data.MinimiseToTray = minimiseToTray.Value;
            if (channels != null)
                data.Channels = channels;
            if (networks != null)
                data.Networks = networks;
            if (country != null)
                data.Country = country;
            if (region != null)
                data.Region = region;
            if (dragRate.HasValue)
                data.DragRate = dragRate.Value;
            if (scheduleFontSize.HasValue)
                data.ScheduleFontSize = scheduleFontSize.Value;
            // The whole file is rewritten, with the pending values merged over those loaded.
            Serialization.SaveBinary(FileName, data);
        }

        public void SaveNetworks()
        {
            // Writes data as it stands: country, region, channels and other values set in this
            // session stay pending until Shutdown.
            data.Networks = Networks;
            Serialization.SaveBinary(FileName, data);
        }

        #endregion

        #region IModule Members
        /// <summary>
        /// The General options page
        /// </summary>
        public Control GetConfig()
        {
            return new MelvaTec.Controls.GeneralSettingsConfiguration();
        }
        #endregion


        public bool MinimiseToTray
		{
			get
			{
				return minimiseToTray ?? data.MinimiseToTray;
			}
			set
			{
                minimiseToTray = value;
			}
		}

        public List<MelvaTec.Data.Channel> Channels
        {
            get
            {
                // The first read caches data's list, so callers change that list itself. A list
                // given to the setter replaces it until Shutdown stores it in data.
                return channels ?? (channels = data.Channels);
            }
            set
            {
                channels = value;
            }
        }

        public IEnumerable<Channel> VisibleChannels
        {
            get
            {
                // FindAll builds a new list of the channels marked visible each time it is read.
                return Channels.FindAll(delegate(Channel channel) { return channel.Visible; });
            }
        }

        public List<Network> Networks
        {
            get
            {
                return networks ?? (networks = data.Networks);
            }
        }

        public string Country
        {
            get
            {
                return country ?? data.Country;
            }
            set
            {
                country = value;
            }
        }

        public string Region
        {
            get
            {
                return region ?? data.Region;
            }
            set
            {
                region = value;
            }
        }

        public float DragRate
        {
            get
            {
                return dragRate ?? data.DragRate;
            }
            set
            {
                dragRate = value;
            }
        }

        public float ScheduleFontSize
        {
            get
            {
                return scheduleFontSize ?? data.ScheduleFontSize;
            }
            set
            {
                scheduleFontSize = value;
            }
        }

        public bool TryFindChannel(string name, out Channel channel)
        {
            channel = FindChannel(name);
            return channel != null;
        }

        public bool HasChannel(string name)
        {
            return FindChannel(name) != null;
        }

        public Channel FindChannel(string name)
        {
            // Matches names exactly, case included, and returns the first match or null.
            return Channels.Find(delegate(Channel channel) { return channel.Name == name; });
        }

        public Service FindService(Guid id)
        {
            // Looks through every service of every network for the id; returns null when none has
            // it.
            foreach (Network network in Networks)
                foreach (Service service in network.Services)
                    if (service.Id == id)
                        return service;
            return null;
        }

        /// <summary>
        /// The serialized form. The binary formatter runs no constructor or field initializer on
        /// load, so the list, string and float getters supply their own default when a field comes
        /// back null.
        /// </summary>
        [Serializable]
        public class Data
        {
            private bool minimiseToTray;

            private List<MelvaTec.Data.Channel> channels;

            private List<Network> networks = new List<Network>();

            /// <summary>
            /// OptionalField lets files written without this field still load; it then comes back
            /// null and Country reads as empty text.
            /// </summary>
            [OptionalField]
            private string country;

            [OptionalField]
            private string region;

            [OptionalField]
            private float? dragRate;

            [OptionalField]
            private float? scheduleFontSize;

			public Data()
			{
                // Only new Data objects start with true; a loaded file keeps the value it holds.
                minimiseToTray = true;
			}

            public bool MinimiseToTray
            {
                get
                {
                    return minimiseToTray;
                }
                set
                {
                    minimiseToTray = value;
                }
            }

            public List<MelvaTec.Data.Channel> Channels
            {
                get
                {
                    return channels ?? (channels = new List<MelvaTec.Data.Channel>());
                }
                set
                {
                    channels = value;
                }
            }

            public List<Network> Networks
            {
                get
                {
                    return networks ?? (networks = new List<Network>());
                }
                set
                {
                    networks = value;
                }
            }

            public string Country
            {
                get
                {
                    return country ?? "";
                }
                set
                {
                    country = value;
                }
            }

            public string Region
            {
                get
                {
                    return region ?? "";
                }
                set
                {
                    region = value;
                }
            }

            /// <summary>
            /// How fast dragging scrolls the guide; 1 when never set.
            /// </summary>
            public float DragRate
            {
                get
                {
                    return dragRate ?? 1f;
                }
                set
                {
                    dragRate = value;
                }
            }

            /// <summary>
            /// The font size of the guide, in points; 9 when never set.
            /// </summary>
            public float ScheduleFontSize
            {
                get
                {
                    return scheduleFontSize ?? 9f;
                }
                set
                {
                    scheduleFontSize = value;
                }
            }
        }
    }
}
