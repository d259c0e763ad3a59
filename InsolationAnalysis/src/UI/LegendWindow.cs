using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace InsolationAnalysis.UI
{
    /// <summary>
    /// The floating legend of the results in the active view; one per session.
    /// </summary>
    public class LegendWindow : System.Windows.Forms.Form
    {
        private Bitmap m_savedBitmap;

        public LegendWindow()
        {
            Text = Properties.Resources.Title;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ClientSize = new Size(220, 260);
            ShowInTaskbar = false;
            BackColor = System.Drawing.Color.White;
            // Closing only hides the one legend of the session.
            FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); } };
        }

        public static LegendWindow GetInstance()
        {
            return Singleton<LegendWindow>.GetInstance();
        }

        public UIApplication UIApplication { get; set; }

        public InsolationAnalysisModel AnalysisModel { get; set; }

        public bool IsVisible
        {
            get { return Visible; }
        }

        private Autodesk.Revit.DB.View ActiveView
        {
            get
            {
                return null == UIApplication || null == UIApplication.ActiveUIDocument ? null : UIApplication.ActiveUIDocument.ActiveView;
            }
        }

        /// <summary>Redraws the legend for the active view's results.</summary>
        public void UpdateLegendControls()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            FormLegend.DrawLegend(e.Graphics, ClientRectangle, ActiveView);
        }

        /// <summary>Keeps a snapshot of the legend as drawn now.</summary>
        public void SaveBitmapFromWindow()
        {
            m_savedBitmap = FormLegend.RenderLegend(ClientSize, BackColor, ActiveView);
        }

        /// <summary>Puts the saved legend snapshot into the project as an image, for printing.</summary>
        public void Import()
        {
            Document doc = null == UIApplication || null == UIApplication.ActiveUIDocument ? null : UIApplication.ActiveUIDocument.Document;
            if (null == m_savedBitmap || null == doc)
                return;

            string path = Path.Combine(Path.GetTempPath(), "InsolationLegend.png");
            m_savedBitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            ImageExportOptions options = new ImageExportOptions();
            options.FilePath = path;
            options.ViewName = Properties.Resources.Title + " " + DateTime.Now.Ticks;
            using (Transaction t = new Transaction(doc, Properties.Resources.TransactionGeneric))
            {
                t.Start();
                doc.SaveToProjectAsImage(options);
                t.Commit();
            }
        }
    }
}
