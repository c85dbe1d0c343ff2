using System;
using System.ComponentModel;
using DevComponents.DotNetBar.Controls;
using MelvaTec.Controls;
using MelvaTec.Data;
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
            this.gatherer = gatherer;
            InitializeComponent();
            txtSource.Text = gatherer.Source;
            txtUsername.Text = gatherer.Username;
            txtPassword.Text = gatherer.Password;
            SetDirty(false);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            PopulateList();
        }

        private void PopulateList()
        {
            lstChannels.ItemChecked -= lstChannels_ItemChecked;
            lstChannels.Items.Clear();
            foreach (Channel channel in gatherer.Channels)
            {
                ListViewItem item = new ListViewItem(new string[] { channel.Title, channel.Name });
                item.Checked = channel.Visible;
                item.Tag = channel;
                lstChannels.Items.Add(item);
            }
            lstChannels.ItemChecked += lstChannels_ItemChecked;
        }

        /// <summary>
        /// Override of the base control's Save, so the hosting settings UI decides when edits are
        /// written back.
        /// </summary>
        public override void Save()
        {
            gatherer.Source = txtSource.Text;
            gatherer.Username = txtUsername.Text;
            gatherer.Password = txtPassword.Text;
            foreach (ListViewItem item in lstChannels.Items)
                ((Channel)item.Tag).Visible = item.Checked;
            base.Save();
        }

        /// <summary>
        /// Fires for every check-state change made by the user; PopulateList unhooks it while it
        /// fills the list.
        /// </summary>
        private void lstChannels_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            SetDirty(true);
        }

        private void cmdRefreshChannels_Click(object sender, EventArgs e)
        {
            RefreshChannels();
        }

        /// <summary>
        /// Runs on every keystroke in the source box, not only once editing ends.
        /// </summary>
        private void txtSource_TextChanged(object sender, EventArgs e)
        {
            SetDirty(true);
        }

        /// <summary>
        /// Kept apart from the button handler so the refresh can also run from code, not only from
        /// a click. The gatherer reads the source in the boxes.
        /// </summary>
        private void RefreshChannels()
        {
            gatherer.Source = txtSource.Text;
            gatherer.Username = txtUsername.Text;
            gatherer.Password = txtPassword.Text;
            cmdRefreshChannels.Enabled = false;
            refreshProgress.Visible = true;
            gatherer.GetChannelsAsync(null, delegate(object sender, AsyncCompletedEventArgs e) {
                cmdRefreshChannels.Enabled = true;
                refreshProgress.Visible = false;
                if (e.Error != null)
                    MelvaTec.Forms.MessageBox.Show(e.Error.Message, gatherer.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PopulateList();
            }, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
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
            this.lblSource = new System.Windows.Forms.Label();
            this.txtSource = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.grpAuthentication = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.lstChannels = new DevComponents.DotNetBar.Controls.ListViewEx();
            this.cmdRefreshChannels = new DevComponents.DotNetBar.ButtonX();
            this.refreshProgress = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.grpAuthentication.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSource
            // 
            this.lblSource.AutoSize = true;
            this.lblSource.Location = new System.Drawing.Point(3, 6);
            this.lblSource.Name = "lblSource";
            this.lblSource.Text = "&Source (URL or file):";
            // 
            // txtSource
            // 
            this.txtSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSource.Location = new System.Drawing.Point(120, 3);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(277, 20);
            this.txtSource.TabIndex = 0;
            this.txtSource.TextChanged += new System.EventHandler(this.txtSource_TextChanged);
            // 
            // grpAuthentication
            // 
            this.grpAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grpAuthentication.Controls.Add(this.lblUsername);
            this.grpAuthentication.Controls.Add(this.txtUsername);
            this.grpAuthentication.Controls.Add(this.lblPassword);
            this.grpAuthentication.Controls.Add(this.txtPassword);
            this.grpAuthentication.Location = new System.Drawing.Point(3, 29);
            this.grpAuthentication.Name = "grpAuthentication";
            this.grpAuthentication.Size = new System.Drawing.Size(394, 70);
            this.grpAuthentication.TabIndex = 1;
            this.grpAuthentication.Text = "Login (if the source needs one)";
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(6, 22);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Text = "&User name:";
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(117, 19);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(180, 20);
            this.txtUsername.TabIndex = 0;
            this.txtUsername.TextChanged += new System.EventHandler(this.txtSource_TextChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(6, 46);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "&Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(117, 43);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(180, 20);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtSource_TextChanged);
            // 
            // lstChannels
            // 
            this.lstChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lstChannels.CheckBoxes = true;
            this.lstChannels.Columns.Add("Channel", 200);
            this.lstChannels.Columns.Add("Id", 150);
            this.lstChannels.Location = new System.Drawing.Point(3, 105);
            this.lstChannels.Name = "lstChannels";
            this.lstChannels.Size = new System.Drawing.Size(394, 160);
            this.lstChannels.TabIndex = 2;
            this.lstChannels.View = System.Windows.Forms.View.Details;
            this.lstChannels.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lstChannels_ItemChecked);
            // 
            // cmdRefreshChannels
            // 
            this.cmdRefreshChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdRefreshChannels.Location = new System.Drawing.Point(297, 271);
            this.cmdRefreshChannels.Name = "cmdRefreshChannels";
            this.cmdRefreshChannels.Size = new System.Drawing.Size(100, 23);
            this.cmdRefreshChannels.TabIndex = 3;
            this.cmdRefreshChannels.Text = "&Refresh channels";
            this.cmdRefreshChannels.Click += new System.EventHandler(this.cmdRefreshChannels_Click);
            // 
            // refreshProgress
            // 
            this.refreshProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshProgress.Location = new System.Drawing.Point(3, 271);
            this.refreshProgress.Name = "refreshProgress";
            this.refreshProgress.Size = new System.Drawing.Size(288, 23);
            this.refreshProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.refreshProgress.Visible = false;
            // 
            // XmlTvConfiguration
            // 
            this.Controls.Add(this.lblSource);
            this.Controls.Add(this.txtSource);
            this.Controls.Add(this.grpAuthentication);
            this.Controls.Add(this.lstChannels);
            this.Controls.Add(this.cmdRefreshChannels);
            this.Controls.Add(this.refreshProgress);
            this.Name = "XmlTvConfiguration";
            this.Size = new System.Drawing.Size(400, 297);
            this.grpAuthentication.ResumeLayout(false);
            this.grpAuthentication.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
