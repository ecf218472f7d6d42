using System.Drawing;
using System.Drawing.Drawing2D;

namespace PocketStockQuote
{
    public class GradientFill
    {
        public enum FillDirection
        {
            TopToBottom
        }

        /// <summary>
        /// Paints rc from startColor at its top to endColor at its bottom.
        /// </summary>
        public static void Fill(Graphics gr, Rectangle rc, Color startColor, Color endColor, FillDirection fillDir)
        {
            using(LinearGradientBrush brush = new LinearGradientBrush(rc, startColor, endColor, LinearGradientMode.Vertical))
            {
                gr.FillRectangle(brush, rc);
            }
        }
    }
}
