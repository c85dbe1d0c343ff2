using System.Windows.Forms;
using Mono.Data.Sqlite;
using System.Data.Common;
using System.Collections.Generic;
using MelvaTec.Modules;
using NorveRa;

namespace MelvaTec.Controls.Debug {
	/// <summary>
	/// Control used to show shows in the debug area of the PVR
	/// </summary>
	public partial class ShowGrid : DevComponents.DotNetBar.Office2007Form {
		/// <summary>
		/// A grid of the shows of the listed channels and networks, read through getShows
		/// </summary>
		public ShowGrid(ListBox channels, List<Network> networks, GetShowsHandler getShows) {
			InitializeComponent();
		}

		#region  Methods 

		#region  Overrides 

		/// <summary>
		/// Overriden on create control method that allows control initialization
		/// </summary>
		protected override void OnCreateControl()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
		}
		#endregion

		#endregion
	}
}
