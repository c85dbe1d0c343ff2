/*
 * Edits the list of data gatherers of a DataInputModule. The list box holds the gatherer objects:
 * Add creates an instance of the type picked in AddGathererDialog, Remove drops the selected one,
 * and each gatherer's own page is made on its first selection and cached. Save saves the changed
 * pages, removes from the module the gatherers no longer listed, calls saveGatherers, and then
 * adds the new ones through AddGatherer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MelvaTec.Controls;
using MelvaTec.Utilities;

namespace MelvaTec.Modules.Configuration
{
    /// <summary>
    /// The guide data page: the gatherers in use, with Add, Remove and the selected gatherer's own
    /// page. Nothing reaches the module before Save.
    /// </summary>
    [Name("Guide data")]
    public class GatherersConfiguration : ConfigurationUserControl
    {
        private readonly DataInputModule module;
        private readonly MethodInvoker saveGatherers;
        /// <summary>
        /// Each gatherer's page from GetConfig, keyed by the gatherer object. A null page is stored
        /// as well, so GetConfig runs only once per gatherer.
        /// </summary>
        private readonly Dictionary<IDataGatherer, Control> pages = new Dictionary<IDataGatherer, Control>();

        private System.Windows.Forms.ListBox lstGatherers;
        private DevComponents.DotNetBar.ButtonX cmdAdd;
        private DevComponents.DotNetBar.ButtonX cmdRemove;
        private System.Windows.Forms.Panel gathererPanel;

        /// <param name="module">The module whose gatherers are shown</param>
        /// <param name="saveGatherers">Stores the module's list of gatherers</param>
        public GatherersConfiguration(DataInputModule module, MethodInvoker saveGatherers)
        {
            this.module = module;
            this.saveGatherers = saveGatherers;
            InitializeComponent();
            foreach (IDataGatherer gatherer in module.Gatherers)
                lstGatherers.Items.Add(gatherer);
        }

        /// <summary>
        /// Saves the gatherers' own pages, then gives the module the list as it is here.
        /// </summary>
        public override void Save()
        {
            foreach (IDataGatherer gatherer in lstGatherers.Items)
            {
                Control page;
                // Only gatherers whose page has been opened can have edits; the rest are skipped.
                IConfigurationControl config = pages.TryGetValue(gatherer, out page) ? page as IConfigurationControl : null;
                if (config != null && config.IsDirty)
                    config.Save();
            }
            // saveGatherers runs after the removals but before the additions, so it sees only the
            // kept gatherers; the new ones reach the module through AddGatherer afterwards.
            module.Gatherers.RemoveAll(delegate(IDataGatherer gatherer) { return !lstGatherers.Items.Contains(gatherer); });
            saveGatherers();
            foreach (IDataGatherer gatherer in lstGatherers.Items)
                if (!module.Gatherers.Contains(gatherer))
                    module.AddGatherer(gatherer);
            base.Save();
        }

        private void cmdAdd_Click(object sender, EventArgs e)
        {
            using (AddGathererDialog dialog = new AddGathererDialog(module, module.AvailableGatherers))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK || dialog.Gatherer == null)
                    return;
                // Items.Add returns the new index, and selecting it shows the new gatherer's page
                // at once. Activator.CreateInstance needs the type to have a public parameterless
                // constructor.
                lstGatherers.SelectedIndex = lstGatherers.Items.Add(Activator.CreateInstance(dialog.Gatherer));
                SetDirty(true);
            }
        }

        private void cmdRemove_Click(object sender, EventArgs e)
        {
            // The removed gatherer's page stays in pages and is disposed with this control.
            lstGatherers.Items.Remove(lstGatherers.SelectedItem);
            SetDirty(true);
        }

        /// <summary>
        /// Shows the selected gatherer's own page, made once per gatherer.
        /// </summary>
        private void lstGatherers_SelectedIndexChanged(object sender, EventArgs e)
        {
            IDataGatherer gatherer = (IDataGatherer)lstGatherers.SelectedItem;
            cmdRemove.Enabled = gatherer != null;
            // The old page is taken off the panel, not disposed, so it shows again with its edits.
            gathererPanel.Controls.Clear();
            if (gatherer == null)
                return;
            Control page;
            if (!pages.TryGetValue(gatherer, out page))
            {
                // Subscribed only on creation, so each page gets one handler, which marks this
                // page dirty once the gatherer's page reports changes.
                page = pages[gatherer] = gatherer.GetConfig();
                IConfigurationControl config = page as IConfigurationControl;
                if (config != null)
                    config.PropertyChanged += delegate { if (config.IsDirty) SetDirty(true); };
            }
            // A gatherer without a page leaves the panel empty.
            if (page == null)
                return;
            page.Dock = DockStyle.Fill;
            gathererPanel.Controls.Add(page);
        }

        protected override void Dispose(bool disposing)
        {
            // Pages off the panel are not child controls, so only this loop disposes them.
            if (disposing)
                foreach (Control page in pages.Values)
                    if (page != null)
                        page.Dispose();
            base.Dispose(disposing);
        }

        #region Designer

        private void InitializeComponent()
        {
            this.lstGatherers = new System.Windows.Forms.ListBox();
            this.cmdAdd = new DevComponents.DotNetBar.ButtonX();
            this.cmdRemove = new DevComponents.DotNetBar.ButtonX();
            this.gathererPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lstGatherers
            // 
            this.lstGatherers.DisplayMember = "Name";
            this.lstGatherers.IntegralHeight = false;
            this.lstGatherers.Location = new System.Drawing.Point(4, 4);
            this.lstGatherers.Name = "lstGatherers";
            this.lstGatherers.Size = new System.Drawing.Size(120, 298);
            this.lstGatherers.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lstGatherers.SelectedIndexChanged += new System.EventHandler(this.lstGatherers_SelectedIndexChanged);
            // 
            // cmdAdd
            // 
            this.cmdAdd.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmdAdd.Location = new System.Drawing.Point(4, 310);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new System.Drawing.Size(58, 25);
            this.cmdAdd.Text = "&Add...";
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // cmdRemove
            // 
            this.cmdRemove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmdRemove.Enabled = false;
            this.cmdRemove.Location = new System.Drawing.Point(66, 310);
            this.cmdRemove.Name = "cmdRemove";
            this.cmdRemove.Size = new System.Drawing.Size(58, 25);
            this.cmdRemove.Text = "&Remove";
            this.cmdRemove.Click += new System.EventHandler(this.cmdRemove_Click);
            // 
            // gathererPanel
            // 
            this.gathererPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gathererPanel.Location = new System.Drawing.Point(130, 4);
            this.gathererPanel.Name = "gathererPanel";
            this.gathererPanel.Size = new System.Drawing.Size(420, 332);
            // 
            // GatherersConfiguration
            // 
            this.Controls.Add(this.lstGatherers);
            this.Controls.Add(this.cmdAdd);
            this.Controls.Add(this.cmdRemove);
            this.Controls.Add(this.gathererPanel);
            this.Name = "GatherersConfiguration";
            this.Size = new System.Drawing.Size(554, 340);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
