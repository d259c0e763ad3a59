/*
 * Draws a square polar chart split into 72 azimuth sectors of 5 degrees and 18 concentric altitude
 * rings, fills each cell with its own brush and shows that cell's stored value in a tooltip when
 * the mouse enters it. OnResize squares the control and rebuilds every cell as a path and a
 * region, which OnPaint fills and OnMouseMove hit-tests, so both rely on a resize having run
 * first. Per-cell colors and values live in arrays indexed [azimuth, altitude] and are changed
 * through the two setters, and the constructor starts every cell with a random opaque color.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace InsolationAnalysis.DebugUI
{
    public class SkyDomeDebugCtrl : Control
    {
        private static readonly double PI = 3.141592653589793;
        private static readonly int ECO_MASK_AZI_SEGMENTS = 72;
        private static readonly int ECO_MASK_ALT_SEGMENTS = 18;

        /// <summary>
        /// Parallel per-cell arrays indexed [azi, alt]; paths and regions are filled only by
        /// OnResize, and HighLightBorder only by OnMouseMove.
        /// </summary>
        Color[,] ShadingColors = new Color[ECO_MASK_AZI_SEGMENTS, ECO_MASK_ALT_SEGMENTS];
        float[,] ShadingValues = new float[ECO_MASK_AZI_SEGMENTS, ECO_MASK_ALT_SEGMENTS];
        Brush[,] ShadingBrushes = new Brush[ECO_MASK_AZI_SEGMENTS, ECO_MASK_ALT_SEGMENTS];
        GraphicsPath[,] ShadingPaths = new GraphicsPath[ECO_MASK_AZI_SEGMENTS, ECO_MASK_ALT_SEGMENTS];
        Region[,] ShadingRegions = new Region[ECO_MASK_AZI_SEGMENTS, ECO_MASK_ALT_SEGMENTS];
        bool[,] HighLightBorder = new bool[ECO_MASK_AZI_SEGMENTS, ECO_MASK_ALT_SEGMENTS];

        /// <summary>
        /// Region under the mouse at the last move, compared by reference to tell whether the
        /// hovered cell changed; null while the pointer is over no cell.
        /// </summary>
        Region m_Region = null;
        ToolTip m_ToolTip = new ToolTip();

        public SkyDomeDebugCtrl()
        {
            Random generator = new Random();
            for (int i = 0; i < ECO_MASK_AZI_SEGMENTS; i++)
            {
                for (int j = 0; j < ECO_MASK_ALT_SEGMENTS; j++)
                {
                    // Next(255) yields 0..254 for each channel, and the three-argument FromArgb
                    // makes the color fully opaque.
                    ShadingColors[i, j] = Color.FromArgb(generator.Next(255), generator.Next(255), generator.Next(255));
                    ShadingBrushes[i, j] = new SolidBrush(ShadingColors[i, j]);
                }
            }
        }
        /// <summary>
        /// azi must be 0..71 and alt 0..17. Nothing is repainted here, so the caller has to
        /// invalidate.
        /// </summary>
        public void SetSegmentColor(int azi, int alt, Color color)
        {
            ShadingColors[azi, alt] = color;
            ShadingBrushes[azi, alt] = new SolidBrush(ShadingColors[azi, alt]);
        }
        /// <summary>
        /// Values are not drawn, so no repaint is needed; the tooltip picks up a new value only
        /// when the hovered cell changes, so a cell already under the mouse shows it after the
        /// pointer leaves and re-enters.
        /// </summary>
        public void SetSegmentValue(int azi, int alt, float value)
        {
            ShadingValues[azi, alt] = value;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.DrawString("N", new Font("Arial", 6, FontStyle.Regular), Brushes.Black, Width / 2 - 5, 0);
            e.Graphics.DrawString("S", new Font("Arial", 6, FontStyle.Regular), Brushes.Black, Width / 2 - 5, Height - 10);
            e.Graphics.DrawString("W", new Font("Arial", 6, FontStyle.Regular), Brushes.Black, 0, Height / 2 - 5);
            e.Graphics.DrawString("E", new Font("Arial", 6, FontStyle.Regular), Brushes.Black, Width - 10, Height / 2 - 5);

            for (int azi = 0; azi < ECO_MASK_AZI_SEGMENTS; azi++)
            {
                for (int alt = 0; alt < ECO_MASK_ALT_SEGMENTS; alt++)
                {
                    e.Graphics.FillRegion(ShadingBrushes[azi, alt], ShadingRegions[azi, alt]);
                    if (HighLightBorder[azi, alt])
                    {
                        e.Graphics.DrawPath(Pens.White, ShadingPaths[azi, alt]);
                    }
                }
            }
            // Marks the chart centre; Width serves for both coordinates because OnResize keeps
            // Height equal to Width.
            e.Graphics.FillRectangle(Brushes.Green, Width / 2 - 1, Width / 2 - 1, 2, 2);
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The ring radii and cenY below are taken from Width on the assumption that this makes
            // the control square.
            if (Height != Width)
            {
                Height = Width;
            }

            int diameter = Width < Height ? Width : Height;
            diameter -= 20; //10 pixels margin for each borderline
            int cenX = Width / 2;
            int cenY = Width / 2;
            double inR, outR, lowA, upA;

            // Width 380 gives diameter 360 and ring width R = 360 / 18 / 2 = 10, so alt 0 spans
            // radii 170..180 and alt 17 spans 0..10, leaving 10 pixels of margin on each side;
            // diameter / 2 in the radii is integer division, so an odd diameter drops half a
            // pixel.
            double R = (double)(diameter) / ECO_MASK_ALT_SEGMENTS / 2.0; // diameter -> radius, divide by 2N, means N*2 circles
            double angStep = 2 * PI / ECO_MASK_AZI_SEGMENTS;

            for (int azi = 0; azi < ECO_MASK_AZI_SEGMENTS; azi++)
            {
                // Angles start at -PI/2, which on screen (y grows downward) points up to N;
                // increasing azi turns clockwise, so azi 18 starts at angle 0 (east) and azi 36 at
                // south.
                lowA = angStep * azi - PI / 2;
                upA = angStep * (azi + 1) - PI / 2;
                for (int alt = 0; alt < ECO_MASK_ALT_SEGMENTS; alt++)
                {
                    // alt 0 is the outermost ring.
                    inR = diameter / 2 - R * (alt + 1);
                    outR = diameter / 2 - R * (alt);

                    // Four straight lines close each cell: two radial edges plus chords in place
                    // of the inner and outer arcs, so a cell is a quadrilateral, and with an even
                    // diameter the alt 17 cells narrow to a point at the centre.
                    GraphicsPath path = new GraphicsPath();

                    path.AddLine((float)(inR * Math.Cos(lowA) + cenX), (float)(inR * Math.Sin(lowA) + cenY),
                                (float)(outR * Math.Cos(lowA) + cenX), (float)(outR * Math.Sin(lowA) + cenY));
                    path.AddLine((float)(outR * Math.Cos(lowA) + cenX), (float)(outR * Math.Sin(lowA) + cenY),
                                (float)(outR * Math.Cos(upA) + cenX), (float)(outR * Math.Sin(upA) + cenY));
                    path.AddLine((float)(outR * Math.Cos(upA) + cenX), (float)(outR * Math.Sin(upA) + cenY),
                                (float)(inR * Math.Cos(upA) + cenX), (float)(inR * Math.Sin(upA) + cenY));
                    path.AddLine((float)(inR * Math.Cos(upA) + cenX), (float)(inR * Math.Sin(upA) + cenY),
                                (float)(inR * Math.Cos(lowA) + cenX), (float)(inR * Math.Sin(lowA) + cenY));

                    ShadingPaths[azi, alt] = path;
                    ShadingRegions[azi, alt] = new Region(path);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Region region = null;
            double value = 0.0;
            // Used only to measure region bounds in pixels for the invalidation rectangles, and
            // disposed at the end of the method.
            Graphics graphics = Graphics.FromHwnd(this.Handle);
            bool paintToolTip = false;


            for (int i = 0; i < ECO_MASK_AZI_SEGMENTS; i++)
            {
                for (int j = 0; j < ECO_MASK_ALT_SEGMENTS; j++)
                {
                    // The hit test uses each region's exact shape. The first segment in loop
                    // order that contains the point is highlighted, and all others are cleared.
                    if (ShadingRegions[i, j].IsVisible(e.Location) && !paintToolTip)
                    {
                        HighLightBorder[i, j] = true;
                        paintToolTip = true;
                        region = ShadingRegions[i, j];
                        value = ShadingValues[i, j];
                    }
                    else
                    {
                        HighLightBorder[i, j] = false;
                    }
                }
            }

            if (region != null)
            {
                // Repaint and move the tooltip only when the hovered cell changes, so moving
                // inside one cell causes no redraw and the tooltip stays where it first appeared.
                if (!object.ReferenceEquals(m_Region, region))
                {
                    if (m_Region != null)
                    {
                        RectangleF rR = region.GetBounds(graphics);
                        RectangleF bR = m_Region.GetBounds(graphics);
                        RectangleF r = RectangleF.Union(rR, bR);
                        // X and Y are truncated and sizes rounded, then Inflate adds two pixels
                        // per side to cover the border and rounding losses; bounds X 10.7 and
                        // width 9.6 become X 10, width 10, then X 8, width 14, and the union
                        // repaints the old cell without its border and the new one with it.
                        Rectangle rect = new Rectangle((int)r.X, (int)r.Y, (int)(r.Width + 0.5), (int)(r.Height + 0.5));
                        rect.Inflate(2, 2);
                        Invalidate(rect, false);
                    }
                    else
                    {
                        // With no earlier cell, only the new cell's exact area needs repainting.
                        Invalidate(region, false);
                    }
                    // Update paints the invalidated area at once instead of waiting for the
                    // message queue.
                    Update();

                    m_ToolTip.Show(value.ToString(), this, e.X + 10, e.Y - 20);

                    m_Region = region;
                }
            }
            else
            {
                // The pointer is over no cell, such as in the margin, so the tooltip is hidden and
                // the last highlighted cell is repainted without its border.
                m_ToolTip.Hide(this);
                if (m_Region != null)
                {
                    RectangleF bR = m_Region.GetBounds(graphics);
                    Rectangle r = new Rectangle((int)bR.X, (int)bR.Y, (int)(bR.Width + 0.5), (int)(bR.Height + 0.5));
                    r.Inflate(2, 2);
                    Invalidate(r, false);
                    Update();
                    m_Region = null;
                }
            }
            graphics.Dispose();
        }
    }
}
