/*
 * Draws the legend for the results a view shows: the schema name and the current unit label, a
 * red-yellow-blue bar, and six value labels from the maximum at the top to the minimum at the
 * bottom. One static DrawLegend serves both on-screen painting and RenderLegend, which draws into
 * a new bitmap. OnLoad captures one such bitmap in LegendBitmap. The values are every point of
 * every field in the view's spatial field manager for its current measurement, scaled to the
 * current units; the schema index comes from the model's VisualizationMgr.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB.Analysis;
using View = Autodesk.Revit.DB.View;

namespace InsolationAnalysis.UI
{
    /// <summary>
    /// The legend of the results shown in a view: the measurement, its units and a colour scale from
    /// the lowest to the highest value on the faces. It draws itself and keeps the drawing as a bitmap.
    /// </summary>
    public class FormLegend : Form
    {
        private readonly View m_view;

        public FormLegend(View view)
        {
            m_view = view;
            Text = Properties.Resources.Title;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(220, 260);
            ShowInTaskbar = false;
            BackColor = System.Drawing.Color.White;
        }

        public Bitmap LegendBitmap { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Taken once at load, so LegendBitmap does not follow later result changes unless
            // RenderLegend is called again.
            LegendBitmap = RenderLegend(ClientSize, BackColor, m_view);
        }

        /// <summary>The legend drawn into a new bitmap of the given size.</summary>
        internal static Bitmap RenderLegend(Size size, System.Drawing.Color back, View view)
        {
            // Each side is at least 1, because a Bitmap cannot be created with a zero size.
            var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(back);
                DrawLegend(g, new Rectangle(Point.Empty, size), view);
            }
            return bitmap;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawLegend(e.Graphics, ClientRectangle, m_view);
        }

        /// <summary>Draws the legend of the view's current results into the area.</summary>
        internal static void DrawLegend(Graphics g, Rectangle area, View view)
        {
            // A null view gives no manager, and the method then returns before drawing.
            SpatialFieldManager sfm = null == view ? null : SpatialFieldManager.GetSpatialFieldManager(view);
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            int schemaIndex = model.VisualizationMgr.GetSchemaIndex(view);
            Font font = SystemFonts.DefaultFont;
            // Nothing is drawn when there is no manager, GetSchemaIndex returns -1 or there are no
            // fields, so RenderLegend then yields only the background colour.
            if (null == sfm || schemaIndex < 0 || sfm.Fields.Count == 0)
                return;

            AnalysisResultSchema schema = sfm.GetResultSchema(schemaIndex);
            // The multiplier of the schema's current unit turns stored values into the units named
            // in the heading.
            double multiplier = schema.GetUnitMultipliers()[schema.CurrentUnits];
            // Flattens every point of every field, keeping only the current measurement's entry.
            double[] values = sfm.Fields.Values.SelectMany(f => f.Values).Select(v => v.Values[sfm.CurrentMeasurement] * multiplier).ToArray();
            // DefaultIfEmpty(0) stops Min and Max from throwing when the fields hold no points;
            // both are then 0.
            double min = values.DefaultIfEmpty(0).Min(), max = values.DefaultIfEmpty(0).Max();

            g.DrawString(schema.Name + Environment.NewLine + schema.GetUnitNames()[schema.CurrentUnits], font, Brushes.Black, area.Left + 6, area.Top + 6);
            // The bar is at least 20 px tall; a 260 px area gives 200.
            Rectangle bar = new Rectangle(area.Left + 10, area.Top + 44, 24, Math.Max(20, area.Height - 60));
            using (LinearGradientBrush brush = new LinearGradientBrush(bar, System.Drawing.Color.Red, System.Drawing.Color.Blue, LinearGradientMode.Vertical))
            {
                ColorBlend blend = new ColorBlend();
                // Red at the top and blue at the bottom, matching the labels that run from max
                // down to min.
                blend.Colors = new[] { System.Drawing.Color.Red, System.Drawing.Color.Yellow, System.Drawing.Color.Blue };
                blend.Positions = new[] { 0f, 0.5f, 1f };
                brush.InterpolationColors = blend;
                g.FillRectangle(brush, bar);
            }
            g.DrawRectangle(Pens.Gray, bar);
            const int steps = 5;
            for (int i = 0; i <= steps; i++)
            {
                // Example: min 0 and max 1000 give the labels 1000, 800, 600, 400, 200, 0.
                double value = max - (max - min) * i / steps;
                // Each label is centred on its fraction of the bar: with bar top 44 and height
                // 200, i = 1 sits at 84 minus half the font height.
                float y = bar.Top + bar.Height * i / (float)steps - font.Height / 2f;
                // N0 shows whole numbers with the current culture's group separators.
                g.DrawString(value.ToString("N0"), font, Brushes.Black, bar.Right + 6, y);
            }
        }
    }
}
