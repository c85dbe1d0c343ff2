using System.Drawing;

namespace MelvaTec.Utilities
{
    // Miscellaneous painting functions
    public class PaintUtilities
    {
        /// <summary>
        /// All members are static, so instances carry no state.
        /// </summary>
        public PaintUtilities()
        {
        }

        #region RectangleDropShadow
        /// <summary>
        /// Paints a shadow around a rectangle
        /// </summary>
        /// <param name="tg">Drawing surface</param>
        /// <param name="rc">Area to draw the shadow around</param>
        /// <param name="shadowColor"></param>
        /// <param name="depth"></param>
        /// <param name="maxOpacity"></param>
        public static void RectangleDropShadow(Graphics tg, Rectangle rc, Color shadowColor, int depth, int maxOpacity)
        {
        }
        #endregion
    }
}
