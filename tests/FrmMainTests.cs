/*
 * Tests the main quote form end to end: a class fixture starts a local quote server with python3
 * and waits until its port accepts connections, then tests build a frmMain, enter a symbol, click
 * Get Quote and check the shown values and colours read back from a rendering of the form. Dialogs
 * are driven by a Windows Forms timer that fires inside their modal loop. Parallelization is
 * disabled, so tests run one at a time against one server.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PocketStockQuote.Tests
{
    /// <summary>
    /// Runs the stand-in quote service of stubs/ on the port of the StockQuoteUrl setting.
    /// </summary>
    public class QuoteService : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can kill the server when the test class is done.
        /// </summary>
        private readonly Process server;

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so the script is found
        /// relative to the sources rather than to the build directory.
        /// </summary>
        private static string SourceFile([CallerFilePath] string path = "")
        {
            return path;
        }

        public QuoteService()
        {
            string script = Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "stubs", "quote_service.py");
            server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\"") { UseShellExecute = false });
            // Taking the port from the same setting the client reads keeps server and client on
            // one port.
            int port = new Uri(ConfigurationManager.AppSettings["StockQuoteUrl"]).Port;
            // Polls up to 50 times, 100 ms apart, so about 5 seconds; if the port never opens the
            // constructor returns anyway without raising an error.
            for(int i = 0; i < 50; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch(SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    /// <summary>
    /// xUnit builds one QuoteService before this class's first test and disposes it after the last.
    /// </summary>
    public class FrmMainTests : IClassFixture<QuoteService>
    {
        /// <summary>
        /// Renders the whole client area into a bitmap and reads one pixel, so tests check what the
        /// form really paints, gradient included.
        /// </summary>
        private static Color PaintedAt(frmMain form, int x, int y)
        {
            using(Bitmap bmp = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
            {
                form.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                return bmp.GetPixel(x, y);
            }
        }

        private static frmMain Fetch(string symbol)
        {
            frmMain form = new frmMain();
            // Shown first, because PerformClick does nothing unless the button can be selected,
            // which needs a visible form; the caller disposes the form.
            form.Show();
            form.Controls["txtSymbol"].Text = symbol;
            ((Button)form.Controls["btnGetQuote"]).PerformClick();
            return form;
        }

        /// <summary>
        /// Hands the next modal form that opens to act, from a timer that runs inside its loop.
        /// </summary>
        private static void WhenModalOpens(Action<Form> act)
        {
            // A Windows Forms timer ticks through the message loop, so it keeps firing in the
            // nested loop of ShowDialog, which blocks the caller until the dialog closes.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if(modal == null)
                    return;
                // Stopped before act so it runs once, even if act is slow or opens another form.
                timer.Stop();
                act(modal);
            };
            timer.Start();
        }

        [Fact]
        public void MainWindowStartsWithMenusAndGrayGradient()
        {
            using(frmMain form = new frmMain())
            {
                form.Show();
                Assert.Equal("Pocket Stock Quote", form.Text);
                Assert.Equal("aapl", form.Controls["txtSymbol"].Text);
                Assert.Equal("Get Quote", form.Controls["btnGetQuote"].Text);
                Assert.Equal(new[] { "Exit", "About" }, form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
                // Samples x 150 at y 50 and three pixels above the bottom: light gray at the top,
                // dark at the bottom.
                Color top = PaintedAt(form, 150, 50), bottom = PaintedAt(form, 150, form.ClientSize.Height - 3);
                Assert.True(top.R > 90 && top.R == top.G && top.G == top.B, top.ToString());
                Assert.True(bottom.R < 20 && bottom.R == bottom.B, bottom.ToString());
            }
        }

        [Fact]
        public void QuoteThatRoseSetsEveryValueAndPaintsGreen()
        {
            using(frmMain form = Fetch("aapl"))
            {
                Assert.Equal(
                    new[] { "Apple Inc.", "182.52", "12/11/2026", "4:00pm", "+2.42", "180.55", "183.20", "179.80", "52345678", "2.84T", "+1.34%", "180.10", "164.08 - 199.62", "6.13" },
                    new[] { form.StockName, form.Last, form.TodayDate, form.TodayTime, form.Change, form.Open, form.High, form.Low, form.Volume, form.MktCap, form.PercentageChange, form.PreviousClose, form.AnnRange, form.Earns });
                Color top = PaintedAt(form, 150, 50);
                // The top pixel must be green: G above 80 with R and B below 20.
                Assert.True(top.G > 80 && top.R < 20 && top.B < 20, top.ToString());
            }
        }

        [Fact]
        public void QuoteThatFellOrHasNoChangePaintsRed()
        {
            // NSAL's first day of trading gives an empty Change, and its name is not plain ASCII.
            string[][] quotes = { new[] { "MSFT", "Microsoft Corporation", "-4.25", "-1.05%" }, new[] { "nsal", "Nouvelle Société Alimentaire", "", "" } };
            foreach(string[] quote in quotes)
                using(frmMain form = Fetch(quote[0]))
                {
                    Assert.Equal(quote.Skip(1), new[] { form.StockName, form.Change, form.PercentageChange });
                    Color bottom = PaintedAt(form, 150, form.ClientSize.Height - 3);
                    // A fall and an empty change must both paint the bottom red.
                    Assert.True(bottom.R > 200 && bottom.G < 20 && bottom.B < 20, bottom.ToString());
                }
        }

        [Fact]
        public void UnknownSymbolShowsErrorAndKeepsEarlierValues()
        {
            using(frmMain form = Fetch("aapl"))
            {
                string title = null;
                // Registered before the click, which blocks until the error box closes.
                WhenModalOpens(box => { title = box.Text; box.Close(); });
                Button button = (Button)form.Controls["btnGetQuote"];
                form.Controls["txtSymbol"].Text = "nosuch";
                button.PerformClick();
                Assert.Equal("Error retrieving Stock", title);
                Assert.Equal("Apple Inc.", form.StockName);
                Assert.Equal("+2.42", form.Change);
                Assert.True(button.Enabled);
                Assert.Equal("Get Quote", button.Text);
            }
        }

        [Fact]
        public void AboutOpensModalWithNameAndVersionAndOkClosesIt()
        {
            using(frmMain form = new frmMain())
            {
                form.Show();
                Form opened = null;
                string text = null;
                WhenModalOpens(about =>
                {
                    opened = about;
                    text = about.Controls["lblName"].Text;
                    ((Button)about.AcceptButton).PerformClick();
                });
                // Item 1 is About, by the menu order asserted in the first test.
                form.Menu.MenuItems[1].PerformClick();
                Assert.IsType<About>(opened);
                Assert.Equal("Pocket Stock Quote\nVersion " + typeof(frmMain).Assembly.GetName().Version, text);
                // The accept button's DialogResult closes the dialog, so it is no longer visible.
                Assert.False(opened.Visible);
            }
        }

        [Fact]
        public void ExitClosesTheMainForm()
        {
            // No using here: Exit must dispose the form itself.
            frmMain form = new frmMain();
            form.Show();
            form.Menu.MenuItems[0].PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void PingAnswersLocalhostAndNotAnUnresolvableName()
        {
            using(frmMain form = new frmMain())
            {
                Assert.True(form.PingIPAddress("localhost"));
                // The .invalid top-level name is reserved and never resolves, so this checks the
                // false result for an unknown host.
                Assert.False(form.PingIPAddress("no-such-host.invalid"));
            }
        }
    }
}
