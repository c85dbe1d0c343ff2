namespace MelvaTec.Modules.Configuration {
	partial class AdvancedChannelMapping {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.lblBroadcastChannels = new System.Windows.Forms.Label();
			this.lstBroadcastChannels = new System.Windows.Forms.CheckedListBox();
			this.lblDefaultService = new System.Windows.Forms.Label();
			this.cboDefaultChannel = new DevComponents.DotNetBar.Controls.ComboBoxEx();
			this.SuspendLayout();
			// 
			// lblBroadcastChannels
			// 
			this.lblBroadcastChannels.AutoSize = true;
			this.lblBroadcastChannels.Location = new System.Drawing.Point(3, 3);
			this.lblBroadcastChannels.Name = "lblBroadcastChannels";
			this.lblBroadcastChannels.TabIndex = 0;
			this.lblBroadcastChannels.Text = "Broadcast channels:";
			// 
			// lstBroadcastChannels
			// 
			this.lstBroadcastChannels.CheckOnClick = true;
			this.lstBroadcastChannels.FormattingEnabled = true;
			this.lstBroadcastChannels.Location = new System.Drawing.Point(3, 20);
			this.lstBroadcastChannels.Name = "lstBroadcastChannels";
			this.lstBroadcastChannels.Size = new System.Drawing.Size(300, 184);
			this.lstBroadcastChannels.TabIndex = 1;
			this.lstBroadcastChannels.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstBroadcastChannels_ItemCheck);
			// 
			// lblDefaultService
			// 
			this.lblDefaultService.AutoSize = true;
			this.lblDefaultService.Location = new System.Drawing.Point(3, 214);
			this.lblDefaultService.Name = "lblDefaultService";
			this.lblDefaultService.TabIndex = 2;
			this.lblDefaultService.Text = "Default channel:";
			// 
			// cboDefaultChannel
			// 
			this.cboDefaultChannel.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cboDefaultChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDefaultChannel.Location = new System.Drawing.Point(3, 231);
			this.cboDefaultChannel.Name = "cboDefaultChannel";
			this.cboDefaultChannel.Size = new System.Drawing.Size(300, 21);
			this.cboDefaultChannel.TabIndex = 3;
			this.cboDefaultChannel.SelectedIndexChanged += new System.EventHandler(this.cboDefaultChannel_SelectedIndexChanged);
			// 
			// AdvancedChannelMapping
			// 
			this.Controls.Add(this.cboDefaultChannel);
			this.Controls.Add(this.lblDefaultService);
			this.Controls.Add(this.lstBroadcastChannels);
			this.Controls.Add(this.lblBroadcastChannels);
			this.Name = "AdvancedChannelMapping";
			this.Size = new System.Drawing.Size(320, 260);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckedListBox lstBroadcastChannels;
		private System.Windows.Forms.Label lblDefaultService;
		private System.Windows.Forms.Label lblBroadcastChannels;
		private DevComponents.DotNetBar.Controls.ComboBoxEx cboDefaultChannel;
	}
}
