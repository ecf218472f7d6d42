/*
 * Builds a small dialog whose label shows the program name and the running assembly's version; OK
 * returns DialogResult.OK and is the accept button.
 */
using System.Reflection;
using System.Windows.Forms;

namespace PocketStockQuote
{
    /// <summary>
    /// Names the program and its version; OK closes it.
    /// </summary>
    public class About : Form
    {
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Button btnOK;

        public About()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 12);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(200, 40);
            this.lblName.Text = "Pocket Stock Quote\nVersion " + Assembly.GetExecutingAssembly().GetName().Version;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(70, 60);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(92, 23);
            this.btnOK.Text = "OK";
            // 
            // About
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(230, 95);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblName);
            this.Name = "About";
            this.Text = "About";
            this.ResumeLayout(false);
        }
    }
}
