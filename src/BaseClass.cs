using System.Threading;
using System.Windows.Forms;

namespace PocketStockQuote
{
    public class BaseClass : Form
    {
        /// <summary>
        /// Buzzes the device briefly; run on its own thread so the wait does not hold the UI.
        /// </summary>
        protected void vibrateMe()
        {
            Vibrator.On();
            Thread.Sleep(200);
            Vibrator.Off();
        }
    }
}
