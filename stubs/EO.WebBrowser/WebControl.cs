// Stand-in for the embedded browser library's WinForms control: shows the title and the text of the
// page its view loaded.
using System;
using System.Windows.Forms;

namespace EO.WebBrowser.WinForm
{
    public class WebControl : Control
    {
        private readonly TextBox page = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private WebView webView;

        public WebControl()
        {
            Controls.Add(page);
        }

        public WebView WebView
        {
            get { return webView; }
            set
            {
                if (webView != null) webView.Loaded -= Show;
                webView = value;
                if (webView != null) webView.Loaded += Show;
                Show(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the title, address and text into a text box, whereas the library's control
        /// renders the page itself.
        /// </summary>
        private void Show(object sender, EventArgs e)
        {
            page.Text = webView == null || webView.Html == null ? "" :
                (webView.Title + Environment.NewLine + webView.Url + Environment.NewLine + Environment.NewLine + webView.Text).Replace("\n", Environment.NewLine).Replace("\r\r", "\r");
        }
    }
}
