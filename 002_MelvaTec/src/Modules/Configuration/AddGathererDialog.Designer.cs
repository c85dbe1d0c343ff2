namespace MelvaTec.Modules.Configuration {
    partial class AddGathererDialog {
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.cmdAdd = new DevComponents.DotNetBar.ButtonX();
            this.cmdCancel = new DevComponents.DotNetBar.ButtonX();
            this.cmdImport = new DevComponents.DotNetBar.ButtonX();
            this.lstGatherers = new MelvaTec.Controls.DescriptionListBox();
            this.SuspendLayout();
            // 
            // cmdAdd
            // 
            this.cmdAdd.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cmdAdd.BackColor = System.Drawing.Color.Transparent;
            this.cmdAdd.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cmdAdd.Enabled = false;
            this.cmdAdd.Location = new System.Drawing.Point(338, 211);
            this.cmdAdd.Name = "cmdAdd";
            this.cmdAdd.Size = new System.Drawing.Size(77, 23);
            this.cmdAdd.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.cmdAdd.TabIndex = 1;
            this.cmdAdd.Text = "&Add";
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cmdCancel.BackColor = System.Drawing.Color.Transparent;
            this.cmdCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(338, 251);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(77, 23);
            this.cmdCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.cmdCancel.TabIndex = 4;
            this.cmdCancel.Text = "&Cancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdImport
            // 
            this.cmdImport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cmdImport.BackColor = System.Drawing.Color.Transparent;
            this.cmdImport.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cmdImport.Location = new System.Drawing.Point(338, 12);
            this.cmdImport.Name = "cmdImport";
            this.cmdImport.Size = new System.Drawing.Size(77, 23);
            this.cmdImport.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.cmdImport.TabIndex = 5;
            this.cmdImport.Text = "&Import";
            this.cmdImport.Click += new System.EventHandler(this.cmdImport_Click);
            // 
            // lstGatherers
            // 
            this.lstGatherers.FormattingEnabled = true;
            this.lstGatherers.Location = new System.Drawing.Point(12, 12);
            this.lstGatherers.Name = "lstGatherers";
            this.lstGatherers.Size = new System.Drawing.Size(312, 264);
            this.lstGatherers.TabIndex = 0;
            this.lstGatherers.SelectedIndexChanged += new System.EventHandler(this.lstGatherers_SelectedIndexChanged);
            // 
            // AddGathererDialog
            // 
            this.AcceptButton = this.cmdAdd;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(426, 286);
            this.Controls.Add(this.cmdImport);
            this.Controls.Add(this.lstGatherers);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdAdd);
            this.Name = "AddGathererDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Data Gatherer";
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.ButtonX cmdAdd;
        private DevComponents.DotNetBar.ButtonX cmdCancel;
        private MelvaTec.Controls.DescriptionListBox lstGatherers;
        private DevComponents.DotNetBar.ButtonX cmdImport;
    }
}
