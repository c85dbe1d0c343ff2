using System;
using System.ComponentModel;
using DevComponents.DotNetBar.Controls;
using MelvaTec.Controls;
using MelvaTec.Utilities;
using System.Windows.Forms;

namespace MelvaTec.Modules.Gatherers
{
    /// <summary>
    /// Settings page bound to a single XmlTvGatherer, which is passed in through the constructor.
    /// </summary>
    public class XmlTvConfiguration : ConfigurationUserControl
	{
        private XmlTvGatherer gatherer;

        public XmlTvConfiguration(XmlTvGatherer gatherer)
        {
        }

        protected override void OnCreateControl()
        {
        }

        private void PopulateList()
        {
        }

        /// <summary>
        /// Override of the base control's Save, so the hosting settings UI decides when edits are
        /// written back.
        /// </summary>
        public override void Save()
        {
        }

        /// <summary>
        /// Fires for every check-state change, including the ones made while the list is being
        /// filled.
        /// </summary>
        private void lstChannels_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
        }

        private void cmdRefreshChannels_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every keystroke in the source box, not only once editing ends.
        /// </summary>
        private void txtSource_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Kept apart from the button handler so the refresh can also run from code, not only from
        /// a click.
        /// </summary>
        private void RefreshChannels()
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblSource;
        private DevComponents.DotNetBar.Controls.TextBoxX txtSource;
        private DevComponents.DotNetBar.Controls.ListViewEx lstChannels;
        private DevComponents.DotNetBar.ButtonX cmdRefreshChannels;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.Label lblPassword;
        private DevComponents.DotNetBar.Controls.TextBoxX txtUsername;
        private DevComponents.DotNetBar.Controls.TextBoxX txtPassword;
        private DevComponents.DotNetBar.Controls.GroupPanel grpAuthentication;
        private DevComponents.DotNetBar.Controls.ProgressBarX refreshProgress;

        private void InitializeComponent()
        {
        }

        #endregion
    }
}
