using System.Windows.Forms;
using MelvaTec.Controls;
using MelvaTec.Utilities;

namespace MelvaTec.Modules.Configuration
{
    /// <summary>
    /// The viewing module's options page: the channels
    /// </summary>
    [Name("Viewing")]
    public class ViewingConfiguration : ConfigurationUserControl
    {
        /// <summary>
        /// The channels
        /// </summary>
        public ListBox lstChannels;

        /// <summary>
        /// Create the page with the channels of the user's settings
        /// </summary>
        public ViewingConfiguration()
        {
            InitializeComponent();
            lstChannels.Items.AddRange(UserSettings.Current.Channels.ToArray());
        }

        private void InitializeComponent()
        {
            this.lstChannels = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lstChannels
            // 
            this.lstChannels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstChannels.Name = "lstChannels";
            this.lstChannels.TabIndex = 0;
            // 
            // ViewingConfiguration
            // 
            this.Controls.Add(this.lstChannels);
            this.Name = "ViewingConfiguration";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
        }
    }
}
