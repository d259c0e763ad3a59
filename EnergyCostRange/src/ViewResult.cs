/*
 * Shows a web results page inside an EO embedded browser in a fixed-size Windows Forms window for
 * a Revit session. Each constructor builds the controls, reads two base URLs from the add-in's own
 * .config file, builds a page URL, passes it with the SSO URL through AuthorizeUrl.Get, logs the
 * steps to the journal, and loads the result. The loading label is hidden once the view's loading
 * state changes.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using EnergyCostRange.Helpers;

namespace EnergyCostRange
{
    // ReSharper disable once InconsistentNaming
    public class ViewResult : Form
    {
        private readonly LogCommentToJournal _log;

        private string _ecrUrl;

        private string _ssoUrl;

        private IContainer components;

        private EO.WebBrowser.WinForm.WebControl webControl1;

        public EO.WebBrowser.WebView webView1;

        private Label lblLoadingResults;

        // ReSharper disable once InconsistentNaming
        public ViewResult(Guid dashboardToken, int runId, UIApplication uiapp)
        {
            _log = new LogCommentToJournal(uiapp);
            // InitializeComponent must run first because it creates webView1, and
            // LoadConfigurationSetting must run before _ecrUrl and _ssoUrl are used to build URLs.
            InitializeComponent();
            LoadConfigurationSetting();

            // A positive runId opens that dashboard token's run, while zero or a negative runId
            // falls back to the general page; runId 0 loads _ecrUrl followed by "Insight".
            if (runId > 0)
            {
                // _ecrUrl is joined without a separator, so the configured value needs a trailing
                // slash for "ecr" to become its own path segment.
                var ecrUrlStr = $"{_ecrUrl}ecr?dashboardToken={dashboardToken}&runId={runId}";
                var authUrlStr = AuthorizeUrl.Get(ecrUrlStr, _ssoUrl);
                _log.LogInfo("In View Result Form");
                _log.LogInfo("DashboardToken: " + dashboardToken);
                _log.LogInfo("RunId: " + runId);
                _log.LogInfo("ecrurl: " + ecrUrlStr);
                _log.LogInfo("authurl: " + authUrlStr);
                webView1.LoadUrl(authUrlStr);
            }
            else
            {
                var ecrUrlStr = $"{_ecrUrl}Insight";
                var authUrlStr = AuthorizeUrl.Get(ecrUrlStr, _ssoUrl);
                _log.LogInfo("In View Result Form no current Run for Model");
                _log.LogInfo($"ecrURL: {ecrUrlStr}");
                webView1.LoadUrl(authUrlStr);
            }
        }

        // ReSharper disable once InconsistentNaming
        public ViewResult(UIApplication uiapp)
        {
            _log = new LogCommentToJournal(uiapp);

            InitializeComponent();
            LoadConfigurationSetting();

            var ecrUrlStr = $"{_ecrUrl}Insight";
            var authUrlStr = AuthorizeUrl.Get(ecrUrlStr, _ssoUrl);
            _log.LogInfo("In View Result Form");
            _log.LogInfo($"ecrURL: {ecrUrlStr}");
            webView1.LoadUrl(authUrlStr);
        }

        private void webView1_IsLoadingChanged(object sender, EventArgs e)
        {
            // This runs on any change of the loading state, so the label hides on the first
            // change, whether loading began or ended, and never shows again.
            lblLoadingResults.Visible = false;
        }

        private void LoadConfigurationSetting()
        {
            // The config file sits beside the add-in assembly and is named after it, rather than
            // belonging to the host executable.
            var configPath = GetType().Assembly.Location + ".config";
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configPath };
            var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            // A missing key makes the indexer return null, so reading Value throws.
            _ecrUrl = config.AppSettings.Settings["gbsECRUrl"].Value;
            _ssoUrl = config.AppSettings.Settings["SSOUrl"].Value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Equal minimum and maximum sizes with no maximize box keep the window at 1470 by 910.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewResult));
            this.webControl1 = new EO.WebBrowser.WinForm.WebControl();
            this.webView1 = new EO.WebBrowser.WebView();
            this.lblLoadingResults = new Label();
            this.SuspendLayout();
            EO.WebBrowser.Runtime.AddLicense("YOUR_EO_WEBBROWSER_LICENSE_KEY");
            // 
            // webControl1
            // 
            this.webControl1.BackColor = Color.White;
            this.webControl1.Location = new Point(-1, -1);
            this.webControl1.Name = "webControl1";
            this.webControl1.Size = new Size(1450, 880);
            this.webControl1.TabIndex = 0;
            this.webControl1.Text = "webControl1";
            this.webControl1.WebView = this.webView1;
            // 
            // webView1
            // 
            this.webView1.AllowDropLoad = true;
            this.webView1.IsLoadingChanged += new EventHandler(this.webView1_IsLoadingChanged);
            // 
            // lblLoadingResults
            // 
            this.lblLoadingResults.AutoSize = true;
            this.lblLoadingResults.Font = new Font("Arial Narrow", 27.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLoadingResults.Location = new Point(366, 525);
            this.lblLoadingResults.Name = "lblLoadingResults";
            this.lblLoadingResults.Size = new Size(257, 43);
            this.lblLoadingResults.TabIndex = 1;
            this.lblLoadingResults.Text = "Loading results ...";
            // 
            // ViewResult
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1454, 872);
            this.Controls.Add(this.webControl1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new Size(1470, 910);
            this.MinimumSize = new Size(1470, 910);
            this.Name = "ViewResult";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Insight 360";
            this.ResumeLayout(false);
        }
    }
}
