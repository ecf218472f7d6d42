/*
 * A form that fetches a stock quote for the symbol typed into the text box and paints it on the
 * form. A button click calls the web service's GetQuote synchronously on the UI thread. It escapes
 * stray ampersands in the returned XML and loads it into an XmlDocument, then copies one element
 * per field into string properties. Once every field has parsed it sets _RetreivedData and forces
 * a repaint. The Paint handler shares those fields: it chooses a gradient from the sign of Change
 * and draws the text only while _RetreivedData is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using PocketStockQuote.net.webservicex.www;

namespace PocketStockQuote
{
    /// <summary>
    /// Main window; all quote state lives in the private string fields below and is written only by
    /// btnGetQuote_Click.
    /// </summary>
    public class frmMain : BaseClass
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TextBox txtSymbol;
		private System.Windows.Forms.Button btnGetQuote;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
        /// <summary>
        /// Each field holds the raw element text from the last parse; null until the first quote,
        /// which is how the Paint handler tells "no quote yet" via _Change.
        /// </summary>
        private string _StockName = null;
        private string _Last = null;
        private string _TodayDate = null;
        private string _TodayTime = null;
        private string _Change = null;
        private string _Open = null;
        private string _High = null;
        private string _Low = null;
        private string _Volume = null;
        private string _MktCap = null;
        private string _PercentageChange = null;
        private string _PreviousClose = null;
        private string _AnnRange = null;
        private string _Earns = null;
        /// <summary>
        /// True only after a fetch parsed every field; gates the text drawing in frmMain_Paint.
        /// </summary>
        private bool _RetreivedData = false;

		private System.ComponentModel.IContainer components = null;
		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        /// <summary>
        /// Plain get/set wrappers over the fields above; the properties that follow use the same
        /// pattern, with no validation or change notification.
        /// </summary>
        public string StockName
        {
            set
            {
                _StockName = value;
            }
            get
            {
                return _StockName;
            }
        }
        public string Last
        {
            set
            {
                _Last = value;
            }
            get
            {
                return _Last;
            }
        }
        public string TodayDate
        {
            set
            {
                _TodayDate = value;
            }
            get
            {
                return _TodayDate;
            }
        }
        public string TodayTime
        {
            set
            {
                _TodayTime = value;
            }
            get
            {
                return _TodayTime;
            }
        }
        public string Change
        {
            set
            {
                _Change = value;
            }
            get
            {
                return _Change;
            }
        }
        public string Open
        {
            set
            {
                _Open = value;
            }
            get
            {
                return _Open;
            }
        }
        public string High
        {
            set
            {
                _High = value;
            }
            get
            {
                return _High;
            }
        }
        public string Low
        {
            set
            {
                _Low = value;
            }
            get
            {
                return _Low;
            }
        }
        public string Volume
        {
            set
            {
                _Volume = value;
            }
            get
            {
                return _Volume;
            }
        }
        public string MktCap
        {
            set
            {
                _MktCap = value;
            }
            get
            {
                return _MktCap;
            }
        }
        public string PercentageChange
        {
            set
            {
                _PercentageChange = value;
            }
            get
            {
                return _PercentageChange;
            }
        }
        public string PreviousClose
        {
            set
            {
                _PreviousClose = value;
            }
            get
            {
                return _PreviousClose;
            }
        }
        public string AnnRange
        {
            set
            {
                _AnnRange = value;
            }
            get
            {
                return _AnnRange;
            }
        }
        public string Earns
        {
            set
            {
                _Earns = value;
            }
            get
            {
                return _Earns;
            }
        }

		/// <summary>
		/// Fetches, parses and stores a quote, then repaints; any exception on the way lands in the
		/// catch, which restores the button and reports the error.
		/// </summary>
		private void btnGetQuote_Click(object sender, System.EventArgs e)
		{
            try
            {
                // A false result stops before the button or any field changes; as written it
                // returns true unconditionally.
                if(!CheckIpAddresses())
                    return;

                // Started on its own thread and never joined, so the fetch below does not wait for
                // it.
                System.Threading.Thread t =
                 new System.Threading.Thread(new System.Threading.ThreadStart(vibrateMe) );
                t.Start();

                // Disabled for the duration of the blocking call below; both the success path and
                // the catch re-enable it.
                btnGetQuote.Enabled = false;
                btnGetQuote.Text = "Retreiving";
                PocketStockQuote.net.webservicex.www.StockQuote objQ = new PocketStockQuote.net.webservicex.www.StockQuote(); 

                // Blocks the UI thread until the service answers or the call throws.
                string stockXml = objQ.GetQuote(txtSymbol.Text);
               

                // Every bare '&' is escaped so it cannot make Load throw; escaped entities such as
                // "&lt;" are left whole.
                stockXml = System.Text.RegularExpressions.Regex.Replace(stockXml, @"&(?!#?\w+;)", "&amp;");

                // UTF-8, the encoding XmlDocument assumes when the text declares none, so accented
                // names come through whole.
                UTF8Encoding enc = new UTF8Encoding();
                byte[] bytes = enc.GetBytes(stockXml);
                MemoryStream m = new MemoryStream(bytes);
                // Positions the stream at the start so Load reads the whole document.
                m.Seek(0, SeekOrigin.Begin);

                XmlDocument xmlDoc = new XmlDocument() ;
                // With no resolver, Load fetches no external DTDs or entities named in the
                // response.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(m);
                XmlNode node = xmlDoc.SelectSingleNode("StockQuotes/Stock");
                // Cleared before the first field is overwritten, so a fetch that fails partway does
                // not draw the new stock's fields mixed with the earlier one's.
                _RetreivedData = false;
                // "//Name" matches the first such element anywhere in the document; if one is
                // missing, node is null and InnerText throws, sending control to the catch with
                // _RetreivedData still false.
                node = xmlDoc.SelectSingleNode("//Name");
                StockName = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Last");
                Last = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Date");
                TodayDate = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Time");
                TodayTime = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Change");
                Change = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Open");
                Open = node.InnerText;
                node = xmlDoc.SelectSingleNode("//High");
                High = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Low");
                Low = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Volume");
                Volume = node.InnerText;
                node = xmlDoc.SelectSingleNode("//MktCap");
                MktCap = node.InnerText;
                node = xmlDoc.SelectSingleNode("//PercentageChange");
                PercentageChange = node.InnerText;
                node = xmlDoc.SelectSingleNode("//PreviousClose");
                PreviousClose = node.InnerText;
                node = xmlDoc.SelectSingleNode("//AnnRange");
                AnnRange = node.InnerText;
                node = xmlDoc.SelectSingleNode("//Earns");
                Earns = node.InnerText;

                btnGetQuote.Enabled = true;
                btnGetQuote.Text = "Get Quote";
                // Set only after every field parsed; a later fetch that fails before parsing leaves
                // it true, so the paint handler keeps drawing the earlier values.
                _RetreivedData = true;
                // Refresh repaints at once rather than queuing an invalidate, so the new values
                // appear before the handler returns.
                this.Refresh();
            }
            catch(Exception ex)
            {
                btnGetQuote.Enabled = true;
                btnGetQuote.Text = "Get Quote";
                // ex.ToString() puts the exception type, message and stack trace into the dialog.
                MessageBox.Show("Could Not Retreive" + ex.ToString(), "Error retrieving Stock" );
                return;
            }
		}

        /// <summary>
        /// The gradient is rendered into an off-screen bitmap the size of the form and then copied;
        /// the text is drawn straight onto e.Graphics afterwards.
        /// </summary>
        private void frmMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(bmp);    
            

            // No fetch has set Change yet, so only the neutral gray-to-black background is drawn.
            if(_Change == null)
            {
                GradientFill.Fill(g, this.ClientRectangle, Color.Gray, Color.Black, GradientFill.FillDirection.TopToBottom);
                e.Graphics.DrawImage(bmp, 0, 0);
                g.Dispose();
                bmp.Dispose();
            }
            else
            {
                // Only a leading '+' counts as a gain: "+1.25" gives green, while "-0.40", "0.00"
                // or an empty Change (padded to " " so Substring cannot throw) gives red.
                switch(Change.PadRight(1).Substring(0,1))
                {       
                    case("+"):
                        GradientFill.Fill(g, this.ClientRectangle, Color.Green, Color.Black, GradientFill.FillDirection.TopToBottom);
                        break;
                    default:
                        GradientFill.Fill(g, this.ClientRectangle, Color.Black, Color.Red, GradientFill.FillDirection.TopToBottom);
                        break;
                }
                // The bitmap and its Graphics are released here, before the text, because the text
                // does not use them.
                e.Graphics.DrawImage(bmp, 0, 0);
                g.Dispose();
                bmp.Dispose();

                // For example, if a fetch set Change but then failed at a later element, the
                // gradient reflects that change while no text is drawn.
                if(_RetreivedData == false)
                    return;

                // Fonts and brushes are created on every paint and disposed at the end of this
                // branch.
                System.Drawing.Font f1 = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 12, FontStyle.Bold);
                System.Drawing.Font f = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, FontStyle.Regular);
                System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(System.Drawing.Color.Blue);
                System.Drawing.SolidBrush w = new System.Drawing.SolidBrush(System.Drawing.Color.White);
                System.Drawing.SolidBrush gb = new System.Drawing.SolidBrush(System.Drawing.Color.Green);
                System.Drawing.SolidBrush rb = new System.Drawing.SolidBrush(System.Drawing.Color.Red);

                // Fixed pixel positions: rows at y = 100 to 400 in steps of 50, with a left column
                // at x = 5 and a right one at x = 220.
                e.Graphics.DrawString("Stock:  " + StockName, f1, b, 5, 100); 
                e.Graphics.DrawString("Last:  $" + Last, f, w, 5, 150);
                // The same leading-'+' test as the background, so the change text is green exactly
                // when the gradient is.
                if(Change.PadRight(1).Substring(0,1) == "+")
                {
                    e.Graphics.DrawString("Change:  " + Change, f, gb, 5, 200);
                    e.Graphics.DrawString("% Change:  " + PercentageChange, f, gb, 220, 200);
                }
                else
                {
                    e.Graphics.DrawString("Change:  " + Change, f, rb, 5, 200);
                    e.Graphics.DrawString("% Change:  " + PercentageChange, f, rb, 220, 200);
                }
                e.Graphics.DrawString("Open:  $" + Open, f, w, 5, 250);
                e.Graphics.DrawString("Prev. Close:  $" + PreviousClose, f, w, 220, 250);
                e.Graphics.DrawString("High:  $" + High, f, w, 5, 300);
                e.Graphics.DrawString("Time:  " + TodayTime, f, w, 220, 300);
                e.Graphics.DrawString("Low:  $" + Low, f, w, 5, 350);
                try
                {
                // Parsed with the current culture and shown with group separators and no decimals,
                // e.g. "12345678" becomes "12,345,678" under en-US; text that does not parse, such
                // as "N/A", throws and falls to the catch, which draws it unchanged.
                decimal d =  Decimal.Parse(Volume);
                e.Graphics.DrawString("Volume:  " + d.ToString("N0"), f, w, 5, 400);
                }
                catch
                {
                    e.Graphics.DrawString("Volume:  " + Volume, f, w, 5, 400);
                }
                f1.Dispose();
                f.Dispose();
                b.Dispose();
                w.Dispose();
                gb.Dispose();
                rb.Dispose();
            }
        }

        /// <summary>
        /// Shows the About form modally; this form stays blocked until it closes.
        /// </summary>
        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            About about = new About();
            about.ShowDialog();
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            // Closing the main form raises its normal close events and disposes it.
            this.Close();
        }

        /// <summary>
        /// Returns whatever Ping.PingIP reports for the given address.
        /// </summary>
        public bool PingIPAddress(string address)
        {
            Ping ping = new Ping();
            return ping.PingIP(address);
        }

        /// <summary>
        /// The gate btnGetQuote_Click checks before fetching; it performs no test and always lets
        /// the fetch proceed.
        /// </summary>
        private bool CheckIpAddresses()
        {
             return true;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds the menu, the symbol box (pre-filled with "aapl") and the button, and wires the
		/// click and Paint handlers.
		/// </summary>
		private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.txtSymbol = new System.Windows.Forms.TextBox();
            this.btnGetQuote = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Exit";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "About";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // txtSymbol
            // 
            this.txtSymbol.Location = new System.Drawing.Point(18, 17);
            this.txtSymbol.Name = "txtSymbol";
            this.txtSymbol.Size = new System.Drawing.Size(100, 25);
            this.txtSymbol.TabIndex = 0;
            this.txtSymbol.Text = "aapl";
            // 
            // btnGetQuote
            // 
            this.btnGetQuote.Location = new System.Drawing.Point(125, 17);
            this.btnGetQuote.Name = "btnGetQuote";
            this.btnGetQuote.Size = new System.Drawing.Size(92, 20);
            this.btnGetQuote.TabIndex = 1;
            this.btnGetQuote.Text = "Get Quote";
            this.btnGetQuote.Click += new System.EventHandler(this.btnGetQuote_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96.0F, 96.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.btnGetQuote);
            this.Controls.Add(this.txtSymbol);
            this.Menu = this.mainMenu1;
            this.Name = "frmMain";
            this.Text = "Pocket Stock Quote";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmMain_Paint);
            this.ResumeLayout(false);

        }
    }
    /// <summary>
    /// Display sizes named as width by height in pixels, with Unsupported for any other size; the
    /// members take the default values 0 through 7 in the order listed.
    /// </summary>
    public enum ScreenResolution
    {
        R240x240,
        R240x320,
        R240x400,
        R320x320,
        R480x640,
        R480x480,
        R480x800,
        Unsupported
    }
}
