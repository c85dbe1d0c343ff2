using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NorveRa;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Live viewing: the tuner cards and the networks they receive
    /// </summary>
    [Dependancy(typeof(UserSettings))]
    public class ViewingModule : IModule
    {
        private List<TVCard> cardInfo;

        /// <summary>
        /// Create the viewing module
        /// </summary>
        public ViewingModule()
        { }

        /// <summary>
        /// Get the current instance of the module
        /// </summary>
        public static ViewingModule Current
        {
            get { return (ViewingModule)Program.Modules[typeof(ViewingModule)]; }
        }

        /// <summary>
        /// Loads the tuner cards the service has stored
        /// </summary>
        public void Initialise()
        {
            cardInfo = TVCard.LoadAll();
        }

        /// <summary>
        /// Shutdown the module
        /// </summary>
        public void Shutdown()
        { }

        /// <summary>
        /// (Not used)
        /// </summary>
        public Control GetConfig()
        {
            return null;
        }

        /// <summary>
        /// The tuner cards
        /// </summary>
        public IEnumerable<TVCard> CardInfo
        {
            get { return cardInfo; }
        }

        /// <summary>
        /// The networks of the user's settings
        /// </summary>
        public List<Network> Networks
        {
            get { return UserSettings.Current.Networks; }
        }

        /// <summary>
        /// The date of the cards' guide: the end of the guide data gathered so far (the last end
        /// of a cached show); DateTime.MaxValue while there is none
        /// </summary>
        public DateTime LastViewed
        {
            get
            {
                List<MelvaTec.Data.ShowRegion> regions = MelvaTec.Data.ShowRegionDB.Get(Networks, new DateTime[0]);
                return regions.Count == 0 ? DateTime.MaxValue : regions[regions.Count - 1].EndTime;
            }
        }
    }
}
