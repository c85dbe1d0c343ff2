using System;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using System.Data.Common;
using System.Collections.Generic;
using MelvaTec.Data;
using MelvaTec.Modules;
using NorveRa;

namespace MelvaTec.Controls.Debug {
	/// <summary>
	/// Control used to show shows in the debug area of the PVR
	/// </summary>
	public partial class ShowGrid : DevComponents.DotNetBar.Office2007Form {
		private readonly ListBox channels;
		private readonly GetShowsHandler getShows;

		/// <summary>
		/// A grid of the shows of the listed channels and networks, read through getShows
		/// </summary>
		public ShowGrid(ListBox channels, List<Network> networks, GetShowsHandler getShows) {
			InitializeComponent();
			this.channels = channels;
			this.getShows = getShows;
		}

		#region  Methods 

		#region  Overrides 

		/// <summary>
		/// Overriden on create control method that allows control initialization
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Every cached show of each listed channel, whenever it is
			foreach (Channel channel in channels.Items) {
				foreach (Show show in getShows(channel, DateTime.MinValue, DateTime.MaxValue)) {
					gridShows.Rows.Add(channel.Title, show.StartTime, show.EndTime, show.Title);
				}
			}
		}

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

		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.gridShows = new DevComponents.DotNetBar.Controls.DataGridViewX();
			((System.ComponentModel.ISupportInitialize)(this.gridShows)).BeginInit();
			this.SuspendLayout();
			// 
			// gridShows
			// 
			this.gridShows.AllowUserToAddRows = false;
			this.gridShows.AllowUserToDeleteRows = false;
			this.gridShows.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.gridShows.ColumnCount = 4;
			this.gridShows.Columns[0].HeaderText = "Channel";
			this.gridShows.Columns[1].HeaderText = "Start";
			this.gridShows.Columns[2].HeaderText = "End";
			this.gridShows.Columns[3].HeaderText = "Title";
			this.gridShows.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridShows.Name = "gridShows";
			this.gridShows.ReadOnly = true;
			this.gridShows.RowHeadersVisible = false;
			this.gridShows.TabIndex = 0;
			// 
			// ShowGrid
			// 
			this.ClientSize = new System.Drawing.Size(640, 400);
			this.Controls.Add(this.gridShows);
			this.Name = "ShowGrid";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Show Grid";
			((System.ComponentModel.ISupportInitialize)(this.gridShows)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#endregion
	}
}
