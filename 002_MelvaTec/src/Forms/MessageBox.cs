using System.Windows.Forms;

namespace MelvaTec.Forms
{
    /// <summary>
    /// Shows messages in the program's style
    /// </summary>
    public static class MessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
