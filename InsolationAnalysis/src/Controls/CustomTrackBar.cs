/*
 * Draws a flat horizontal slider in the left half of the control and its Text caption in the right
 * half, and maps a bounded integer Value to a thumb position and back. The Minimum, Maximum and
 * Value setters keep Minimum ≤ Value ≤ Maximum: they throw on out-of-range input and pull Value in
 * when a bound moves past it. Every real change of Value repaints the control and raises
 * ValueChanged. Mouse, key and wheel handlers all go through XToValue or Step into the Value
 * setter, so they share its checks and its event. OnPaint and the mouse hit test both use
 * TrackArea and ValueToX, so they agree on the geometry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace InsolationAnalysis.Controls
{
    /// <summary>
    /// A flat slider with its caption beside it: the track takes half the width and the Text is drawn
    /// in the rest. Distance holds the distance the value stands for (e.g. the grid spacing). It moves by mouse (click or drag), arrow keys (SmallChange), Page keys
    /// and the wheel (LargeChange).
    /// </summary>
    public class CustomTrackBar : Control
    {
        public enum ColorSchemas { Default }

        private int m_minimum = 0;
        private int m_maximum = 100;
        private int m_value = 0;
        private int m_distance = 50;
        /// <summary>
        /// Scale factor of the thumb rather than a pixel width: ThumbWidth is 6 + 4 × this, so the
        /// default 1 gives 10 px.
        /// </summary>
        private int m_thumbSize = 1;
        /// <summary>
        /// Set by a left press on the track part, cleared by any button release; while it is set,
        /// mouse moves keep moving Value.
        /// </summary>
        private bool m_dragging;

        public event EventHandler ValueChanged;

        public CustomTrackBar()
        {
            // The control paints everything itself with double buffering. ResizeRedraw is needed
            // because TrackArea depends on ClientSize, and Selectable lets the control take focus
            // so the key handlers run.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                     | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            // Both changes are uint; Step and OnKeyDown widen them to long before negating, so
            // -(long)LargeChange gives -2 rather than wrapping.
            LargeChange = 2;
            SmallChange = 1;
            ColorSchema = ColorSchemas.Default;
            TrackBarBorderColor = Color.Gray;
            TrackBarInnerColor = Color.White;
            TrackBarOuterColor = Color.White;
        }

        public ColorSchemas ColorSchema { get; set; }
        public Color TrackBarBorderColor { get; set; }
        public Color TrackBarInnerColor { get; set; }
        public Color TrackBarOuterColor { get; set; }
        public uint LargeChange { get; set; }
        public uint SmallChange { get; set; }

        /// <summary>
        /// Plain storage with no check and no repaint; no painting or value logic in this control
        /// reads it.
        /// </summary>
        public int Distance
        {
            get { return m_distance; }
            set { m_distance = value; }
        }

        public int ThumbSize
        {
            get { return m_thumbSize; }
            set
            {
                // The lower bound of 1 keeps the thumb at least 10 px wide.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("ThumbSize", Properties.Resources.ExceptionMsgTrackBarSize);
                m_thumbSize = value;
                Invalidate();
            }
        }

        public int Minimum
        {
            get { return m_minimum; }
            set
            {
                // Minimum may equal Maximum; ValueToX then divides by its floor of 1 instead of 0.
                if (value > m_maximum)
                    throw new ArgumentOutOfRangeException("Minimum", Properties.Resources.ExceptionMsgTrackBarMinMax);
                m_minimum = value;
                // m_minimum is already updated here, so the Value setter's range check passes and
                // ValueChanged fires for the clamped value.
                if (m_value < m_minimum)
                    Value = m_minimum;
                Invalidate();
            }
        }

        public int Maximum
        {
            get { return m_maximum; }
            set
            {
                if (value < m_minimum)
                    throw new ArgumentOutOfRangeException("Maximum", Properties.Resources.ExceptionMsgTrackBarMaxMin);
                m_maximum = value;
                if (m_value > m_maximum)
                    Value = m_maximum;
                Invalidate();
            }
        }

        public int Value
        {
            get { return m_value; }
            set
            {
                // Out-of-range values throw instead of being clamped; the internal callers clamp
                // first through Step and XToValue.
                if (value < m_minimum || value > m_maximum)
                    throw new ArgumentOutOfRangeException("Value", Properties.Resources.ExceptionMsgTrackBarRange);
                // An unchanged value returns before Invalidate and the event, so dragging within
                // one value step raises nothing.
                if (value == m_value)
                    return;
                m_value = value;
                Invalidate();
                if (null != ValueChanged)
                    ValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Text is shown in the property grid, and setting it repaints because the caption is drawn
        /// by OnPaint.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        private Rectangle TrackArea
        {
            get
            {
                int thumbWidth = ThumbWidth;
                // Half the client width less 4, but never less than a thumb plus 2. Example:
                // ClientSize 200×30 with thumbWidth 10 gives width 96, so the track is x 7..93
                // (width 86), y 12, height 6. It is inset by half a thumb so the thumb stays
                // inside at both ends.
                int width = Math.Max(thumbWidth + 2, ClientSize.Width / 2 - 4);
                return new Rectangle(2 + thumbWidth / 2, ClientSize.Height / 2 - 3, width - thumbWidth, 6);
            }
        }

        private int ThumbWidth
        {
            get { return 6 + 4 * m_thumbSize; }
        }

        private int ValueToX(int value)
        {
            Rectangle track = TrackArea;
            // The range has a floor of 1 to avoid division by zero, and the multiplication is done
            // in long against overflow. Example: range 0..100, value 50, track left 7 and width 86
            // give 7 + 50·86/100 = 50.
            int range = Math.Max(1, m_maximum - m_minimum);
            return track.Left + (int)((long)(value - m_minimum) * track.Width / range);
        }

        private int XToValue(int x)
        {
            Rectangle track = TrackArea;
            // The fraction is clamped to 0..1, so a press left of the track gives Minimum and one
            // right of it gives Maximum. Example: x 50 gives 43/86 = 0.5, which is value 50.
            double fraction = Math.Max(0, Math.Min(1, (x - track.Left) / (double)Math.Max(1, track.Width)));
            return m_minimum + (int)Math.Round(fraction * (m_maximum - m_minimum));
        }

        private void Step(long delta)
        {
            // The sum is taken in long so it cannot overflow int, and it is clamped before the
            // setter so it never throws. Example: value 99, maximum 100, delta +2 gives 100.
            Value = (int)Math.Max(m_minimum, Math.Min(m_maximum, m_value + delta));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // An ArgumentException raised while drawing is written to debug output; the rest of
            // that paint pass is skipped.
            try
            {
                Rectangle track = TrackArea;
                // The outer colour frames the track with a 2 px margin on every side.
                using (Brush outer = new SolidBrush(TrackBarOuterColor))
                    g.FillRectangle(outer, track.Left - 2, track.Top - 2, track.Width + 4, track.Height + 4);
                using (Brush inner = new SolidBrush(TrackBarInnerColor))
                    g.FillRectangle(inner, track);
                using (Pen border = new Pen(TrackBarBorderColor))
                    g.DrawRectangle(border, track);

                int x = ValueToX(m_value);
                // The thumb is centred on the value's x and spans y 2 to Height − 3.
                Rectangle thumb = new Rectangle(x - ThumbWidth / 2, 2, ThumbWidth, ClientSize.Height - 5);
                Color thumbColor = Color.DimGray;
                // The focused thumb is drawn lighter; OnGotFocus and OnLostFocus repaint so the
                // shade follows focus.
                using (Brush brush = new SolidBrush(Focused ? ControlPaint.Light(thumbColor) : thumbColor))
                    g.FillRectangle(brush, thumb);

                // The caption starts past the half thumb that can overhang at Maximum, plus a 6 px
                // gap: track right 93 + 5 + 6 = 104.
                int textLeft = track.Right + ThumbWidth / 2 + 6;
                // The width is floored at 0 for controls too narrow to hold the caption.
                RectangleF textArea = new RectangleF(textLeft, 0, Math.Max(0, ClientSize.Width - textLeft), ClientSize.Height);
                using (StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center })
                using (Brush text = new SolidBrush(ForeColor))
                    g.DrawString(Text, Font, text, textArea, format);
            }
            catch (ArgumentException ex)
            {
                System.Diagnostics.Debug.WriteLine(Properties.Resources.ErrorMsgTrackBarDrawBackground + " " + ex.Message);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Any mouse press takes focus, so the arrow keys work after a click.
            Focus();
            // Only the left button moves the value, and only left of the track's right edge plus
            // one thumb width (103 in the example), so clicks on the caption are ignored.
            if (e.Button == MouseButtons.Left && e.X <= TrackArea.Right + ThumbWidth)
            {
                m_dragging = true;
                Value = XToValue(e.X);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_dragging)
                Value = XToValue(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any button release ends a drag, whatever button started it.
            m_dragging = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each wheel event moves one LargeChange, whatever the size of Delta; only its sign
            // gives the direction.
            Step(Math.Sign(e.Delta) * (long)LargeChange);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Without this the form would use arrow keys for focus navigation and OnKeyDown would
            // never see them.
            return keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                // Down moves like Left and Up like Right, toward Minimum and Maximum respectively.
                case Keys.Left: case Keys.Down: Step(-(long)SmallChange); break;
                case Keys.Right: case Keys.Up: Step(SmallChange); break;
                case Keys.PageDown: Step(-(long)LargeChange); break;
                case Keys.PageUp: Step(LargeChange); break;
                // Home and End assign the bound directly; the setter does nothing if Value is
                // already there.
                case Keys.Home: Value = m_minimum; break;
                case Keys.End: Value = m_maximum; break;
            }
        }

        /// <summary>
        /// Repaints so the thumb shade switches with focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
