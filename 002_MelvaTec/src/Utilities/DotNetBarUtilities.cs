/*
 * Declares an extension method on a DotNetBar BaseItem that takes a button text and a click
 * handler; as written it returns null.
 */
using System;
using DevComponents.DotNetBar;
using System.Windows.Forms;

namespace MelvaTec.Utilities
{
    /// <summary>
    /// DotNetBar helper functions
    /// </summary>
    static class DotNetBarUtilities
    {
        public static ButtonItem AddButtonSubItem(this BaseItem parent, string text, EventHandler onClick)
        {
            return null;
        }
    }
}
