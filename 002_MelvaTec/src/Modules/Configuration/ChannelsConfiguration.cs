/*
 * Lets the user map each guide channel to broadcast services. Choosing a channel in the list
 * copies its services and default service into the mapping control. When the selection moves on,
 * or Save runs, KeepMapping copies the control's choices back into that channel. The Channel
 * objects passed in are changed in place, so the caller sees the new mapping through them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MelvaTec.Controls;
using MelvaTec.Utilities;
using MelvaTec.Data;
using NorveRa;

namespace MelvaTec.Modules.Configuration
{
    /// <summary>
    /// The user's channels and the broadcast services each is mapped to
    /// </summary>
    [Name("Channels")]
    public class ChannelsConfiguration : ConfigurationUserControl
    {
        private readonly List<Channel> channels;
        /// <summary>
        /// The channel whose mapping is shown, or null
        /// </summary>
        private Channel shownChannel;

        /// <param name="channels">The channels to map; Save keeps the mapping in them</param>
        /// <param name="networks">The networks whose services the channels may be mapped to</param>
        public ChannelsConfiguration(List<Channel> channels, List<Network> networks)
        {
            InitializeComponent();
            this.channels = channels;
            // The control starts with an empty selection, which stays that way when there are no
            // channels.
            channelMapping.SelectedServices = new List<Service>();
            channelMapping.AvailableNetworks = networks;
            foreach (Channel channel in channels)
                lstChannels.Items.Add(channel);
            // Selecting the first channel raises SelectedIndexChanged, which loads its mapping;
            // InitializeComponent wires that handler, so it must run before this line.
            if (channels.Count > 0)
                lstChannels.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps the shown channel's mapping and shows the newly selected one's.
        /// </summary>
        private void lstChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes the previous channel's edits back before shownChannel moves on; without this,
            // switching channels would lose them.
            KeepMapping();
            shownChannel = (Channel)lstChannels.SelectedItem;
            // The list is copied in both directions, so edits in the control reach the channel
            // only through KeepMapping.
            channelMapping.SelectedServices = new List<Service>(shownChannel.Services);
            channelMapping.DefaultService = shownChannel.DefaultService;
            channelMapping.FindDefaultService();
        }

        private void KeepMapping()
        {
            // The first selection has no earlier channel to write back.
            if (shownChannel == null)
                return;
            shownChannel.Services = new List<Service>(channelMapping.SelectedServices);
            shownChannel.DefaultService = channelMapping.DefaultService;
        }

        private void channelMapping_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (channelMapping.IsDirty)
                SetDirty(true);
        }

        /// <summary>
        /// Keeps the shown channel's mapping in it; the others were kept when another was shown.
        /// </summary>
        public override void Save()
        {
            // Edits to the shown channel are otherwise kept only on a switch.
            KeepMapping();
            channelMapping.Save();
            base.Save();
        }

        private void InitializeComponent()
        {
            this.lblChannels = new System.Windows.Forms.Label();
            this.lstChannels = new System.Windows.Forms.ListBox();
            this.channelMapping = new MelvaTec.Modules.Configuration.AdvancedChannelMapping();
            this.SuspendLayout();
            // 
            // lblChannels
            // 
            this.lblChannels.AutoSize = true;
            this.lblChannels.Location = new System.Drawing.Point(3, 3);
            this.lblChannels.Name = "lblChannels";
            this.lblChannels.TabIndex = 0;
            this.lblChannels.Text = "Guide channels:";
            // 
            // lstChannels
            // 
            this.lstChannels.FormattingEnabled = true;
            this.lstChannels.Location = new System.Drawing.Point(3, 20);
            this.lstChannels.Name = "lstChannels";
            this.lstChannels.Size = new System.Drawing.Size(180, 238);
            this.lstChannels.TabIndex = 1;
            this.lstChannels.SelectedIndexChanged += new System.EventHandler(this.lstChannels_SelectedIndexChanged);
            // 
            // channelMapping
            // 
            this.channelMapping.Location = new System.Drawing.Point(190, 0);
            this.channelMapping.Name = "channelMapping";
            this.channelMapping.TabIndex = 2;
            this.channelMapping.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.channelMapping_PropertyChanged);
            // 
            // ChannelsConfiguration
            // 
            this.Controls.Add(this.channelMapping);
            this.Controls.Add(this.lstChannels);
            this.Controls.Add(this.lblChannels);
            this.Name = "ChannelsConfiguration";
            this.Size = new System.Drawing.Size(510, 262);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblChannels;
        private System.Windows.Forms.ListBox lstChannels;
        private AdvancedChannelMapping channelMapping;
    }
}
