namespace MelvaTec.Controls.Debug
{
    partial class ShowGrid
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevComponents.DotNetBar.Controls.DataGridViewX gridShows;
    }
}
