using System;
using System.Collections.Generic;
using System.Linq;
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
        private DateTime lastViewed;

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
            lastViewed = DateTime.Now;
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
        /// When the cards last read the broadcast guide (the newest scan of an EpgGatherer); the
        /// start of the module until then
        /// </summary>
        public DateTime LastViewed
        {
            get
            {
                DateTime last = lastViewed;
                foreach (MelvaTec.Modules.Gatherers.EpgGatherer gatherer in DataInputModule.Current.Gatherers.OfType<MelvaTec.Modules.Gatherers.EpgGatherer>())
                    if (gatherer.LastScan > last)
                        last = gatherer.LastScan;
                return last;
            }
        }
    }
}
