using System;
using MelvaTec.Controls.Debug;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Net.Sockets;
using DevComponents.DotNetBar;
using MelvaTec.Modules.Configuration;
using MelvaTec.Controls;

namespace MelvaTec.Modules
{
    /// <summary>
    /// Adds debug menu to the application
    /// </summary>
    public class DebugModule : IModule
    {
        private ShowGrid showGrid = null;
        private ButtonItem cmdShowGrid;
        /// <summary>
        /// Create new DebugModule
        /// </summary>
        public DebugModule()
        { }

        /// <summary>
        /// Load and initalise the debug menu
        /// </summary>
        public void Initialise()
        {
            // The button is looked up by key on the ribbon's debug menu; the cast throws if that
            // entry is not a ButtonItem.
            cmdShowGrid = (ButtonItem)Program.RibbonMenu.DebugMenu.Tags["cmdShowGrid"];
            cmdShowGrid.Click += new EventHandler(cmdShowGrid_Click);

            ButtonItem mnuStatistics = new ButtonItem();
            mnuStatistics.Name = "mnuStatistics";
            mnuStatistics.Text = "Statistics";
            mnuStatistics.Click += new EventHandler(mnuShowStatistics_Click);
            Program.RibbonMenu.DebugMenu.SubItems.Add(mnuStatistics);
        }
        /// <summary>
        /// Shutdown the debug module
        /// </summary>
        public void Shutdown()
        { }

        /// <summary>
        /// (Not used)
        /// </summary>
        /// <returns></returns>
        public System.Windows.Forms.Control GetConfig()
        {
            return null;
        }

        private void cmdShowGrid_Click(object sender, EventArgs e)
        {
            // Takes the channel list from the viewing module's configuration control, so that
            // control must be a ViewingConfiguration.
            ViewingConfiguration config = (ViewingConfiguration)((ConfigurationDialog)Program.ModuleManager.GetModuleConfiguration(typeof(ViewingModule))).ModuleControl;

            showGrid = new ShowGrid(
                config.lstChannels,
                ViewingModule.Current.Networks,
                ShowCacheModule.Current.GetCallback());
            // Modal: the click handler stays here until the grid closes, then the grid is released.
            showGrid.ShowDialog(Program.RibbonMenu);
            showGrid.Dispose();
        }

        private void mnuShowStatistics_Click(Object sender, EventArgs args)
        {
            MessageBoxEx.Show(String.Format("Recordings: {0}\nRecording time: {1}",
                StatisticsManager.Get("RecordingCount"),
                TimeSpan.FromTicks(StatisticsManager.Get("RecordingTime"))), "Statistics");
        }
    }
}
