/*
 * Shows data for one chosen calculation point on the sky-dome debug control. It can show either
 * the point's shading-mask exposure, or the cumulative sky's direct or diffuse values multiplied
 * by that mask's modifier. Callers supply the point list and a controller through the two setters,
 * and the controller's cumulative sky is cached at that moment. The numeric index picks the point,
 * and its change handler clamps it to the list's range. Closing the window always hides it instead
 * of closing it, so the same instance and its data stay available.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Ecotect.EcotectServices;

namespace InsolationAnalysis.DebugUI
{
    public partial class Form_Debug : Form
    {
        /// <summary>
        /// All three views walk this 72 by 18 grid; at 5 degrees per segment that covers 360
        /// degrees of azimuth and 90 of altitude.
        /// </summary>
        private static readonly int ECO_MASK_AZI_SEGMENTS = 72; // 5 degree segments
        private static readonly int ECO_MASK_ALT_SEGMENTS = 18; // 5 degree segments

        public Form_Debug()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the caller's list reference and does not re-clamp the index spinner against the
        /// new count.
        /// </summary>
        public void SetCalculationPoints(List<CalculationPoint> calculationPoints)
        {
            m_CalculationPoints = calculationPoints;
        }

        /// <summary>
        /// The form disposes the controller it held before taking a new one. The argument must be
        /// non-null, since its cumulative sky is read at once.
        /// </summary>
        public void SetSolarAnalysisController(SolarAnalysisController solarAnalysisController)
        {
            if (m_SolarAnalysisController != null)
            {
                m_SolarAnalysisController.Dispose();
            }

            m_SolarAnalysisController = solarAnalysisController;
            m_CumulativeSky = m_SolarAnalysisController.getCumulativeSky();
        }

        /// <summary>
        /// A missing list, an out-of-range index or a point without a mask leaves the dome as it
        /// was.
        /// </summary>
        private void button_ViewShadingMask_Click(object sender, EventArgs e)
        {
            if (m_CalculationPoints == null)
                return;

            int calcPointIndex = (int)numericUpDown_CPIndex.Value;
            if (calcPointIndex < 0 || calcPointIndex >= m_CalculationPoints.Count)
                return;

            if (m_CalculationPoints[calcPointIndex].hasShadingMask())
            {
                ShadingMask shadingMask = m_CalculationPoints[calcPointIndex].getShadingMask();

                for (int azi = 0; azi < ECO_MASK_AZI_SEGMENTS; ++azi)
                {
                    for (int alt = 0; alt < ECO_MASK_ALT_SEGMENTS; ++alt)
                    {
                        float exposure = shadingMask.getExposure(azi, alt);

                        debugCtrl_SkyDome.SetSegmentValue(azi, alt, exposure);
                        // Any exposure at or below this tiny threshold counts as fully blocked and
                        // is drawn gray.
                        if (exposure > 0.00001)
                        {
                            debugCtrl_SkyDome.SetSegmentColor(azi, alt, Color.LightSkyBlue);
                        }
                        else
                        {
                            debugCtrl_SkyDome.SetSegmentColor(azi, alt, Color.Gray);
                        }
                    }
                }

                // Invalidate followed by Update repaints the control right away instead of waiting
                // for the next paint cycle.
                debugCtrl_SkyDome.Invalidate();
                debugCtrl_SkyDome.Update();
            }
        }

        /// <summary>
        /// Uses two passes over the grid. The first finds the minimum and maximum of direct times
        /// modifier, and the second maps each value onto a red level from 0 to 255.
        /// </summary>
        private void button_ViewSkyDirect_Click(object sender, EventArgs e)
        {
            if (m_CumulativeSky == null)
                return;

            float minValue = float.MaxValue;
            float maxValue = float.MinValue;

            if (m_CalculationPoints == null)
                return;

            int calcPointIndex = (int)numericUpDown_CPIndex.Value;
            ShadingMask shadingMask = null;
            if (calcPointIndex >= 0 && calcPointIndex < m_CalculationPoints.Count 
                && m_CalculationPoints[calcPointIndex].hasShadingMask())
            {
                shadingMask = m_CalculationPoints[calcPointIndex].getShadingMask();
            }

            if (shadingMask == null)
                return;

            for (int azi = 0; azi < ECO_MASK_AZI_SEGMENTS; ++azi)
            {
                for (int alt = 0; alt < ECO_MASK_ALT_SEGMENTS; ++alt)
                {
                    float value = (float)m_CumulativeSky.getDirect(azi, alt) * (float)shadingMask.getModifier(azi, alt);
                    if (maxValue < value)
                        maxValue = value;
                    if (minValue > value)
                        minValue = value;
                }
            }

            // If every segment has the same value, the range is widened by 1 so the later division
            // never divides by zero; every segment then gets red level 0.
            if (maxValue <= minValue)
            {
                maxValue = minValue + 1;
            }

            for (int azi = 0; azi < ECO_MASK_AZI_SEGMENTS; ++azi)
            {
                for (int alt = 0; alt < ECO_MASK_ALT_SEGMENTS; ++alt)
                {
                    float value = (float)m_CumulativeSky.getDirect(azi, alt) * (float)shadingMask.getModifier(azi, alt);
                    // Worked example: with min 10, max 50 and value 30, the result is 255 * 20 /
                    // 40 = 127.5, which truncates to 127.
                    int col = (int)(255.0f * (value - minValue) / (maxValue - minValue));
                    // Guards against float rounding pushing the maximum value just past 255, which
                    // Color.FromArgb would reject.
                    if (col > 255)
                        col = 255;
                    debugCtrl_SkyDome.SetSegmentColor(azi, alt, Color.FromArgb(col, 0, 0));
                    debugCtrl_SkyDome.SetSegmentValue(azi, alt, value);
                }
            }

            debugCtrl_SkyDome.Invalidate();
            debugCtrl_SkyDome.Update();
        }

        /// <summary>
        /// Works the same as the direct view, but scales getDiffuse by the mask modifier.
        /// </summary>
        private void button_ViewSkyDiffuse_Click(object sender, EventArgs e)
        {
            if (m_CumulativeSky == null)
                return;

            float minValue = float.MaxValue;
            float maxValue = float.MinValue;

            if (m_CalculationPoints == null)
                return;

            int calcPointIndex = (int)numericUpDown_CPIndex.Value;
            ShadingMask shadingMask = null;
            if (calcPointIndex >= 0 && calcPointIndex < m_CalculationPoints.Count
                && m_CalculationPoints[calcPointIndex].hasShadingMask())
            {
                shadingMask = m_CalculationPoints[calcPointIndex].getShadingMask();
            }

            if (shadingMask == null)
                return;

            for (int azi = 0; azi < ECO_MASK_AZI_SEGMENTS; ++azi)
            {
                for (int alt = 0; alt < ECO_MASK_ALT_SEGMENTS; ++alt)
                {
                    float value =  (float)m_CumulativeSky.getDiffuse(azi, alt) * (float)shadingMask.getModifier(azi, alt);
                    if (maxValue < value)
                        maxValue = value;
                    if (minValue > value)
                        minValue = value;
                }
            }

            if (maxValue <= minValue)
            {
                maxValue = minValue + 1;
            }

            for (int azi = 0; azi < ECO_MASK_AZI_SEGMENTS; ++azi)
            {
                for (int alt = 0; alt < ECO_MASK_ALT_SEGMENTS; ++alt)
                {
                    float value = (float)m_CumulativeSky.getDiffuse(azi, alt) * (float)shadingMask.getModifier(azi, alt);
                    int col = (int)(255.0f * (value - minValue) / (maxValue - minValue));
                    if (col > 255)
                        col = 255;
                    debugCtrl_SkyDome.SetSegmentColor(azi, alt, Color.FromArgb(col, 0, 0));
                    debugCtrl_SkyDome.SetSegmentValue(azi, alt, value);
                }
            }

            debugCtrl_SkyDome.Invalidate();
            debugCtrl_SkyDome.Update();
        }

        private void Form_Debug_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close and hiding instead keeps the instance, its controller and its
            // data alive for the next time it is shown.
            e.Cancel = true;
            this.Hide();
        }

        /// <summary>
        /// Setting Value inside this handler raises ValueChanged again; the second call finds the
        /// value in range and changes nothing.
        /// </summary>
        private void numericUpDown_CPIndex_ValueChanged(object sender, EventArgs e)
        {
            if (m_CalculationPoints == null)
            {
                numericUpDown_CPIndex.Value = 0;
                return;
            }

            if (numericUpDown_CPIndex.Value < 0) 
            {
                numericUpDown_CPIndex.Value = 0;
                return; 
            }

            if (numericUpDown_CPIndex.Value > m_CalculationPoints.Count - 1) 
            {
                // Worked example: with 3 points, a typed 7 becomes 2. With an empty list, Math.Max
                // keeps the index at 0.
                numericUpDown_CPIndex.Value = Math.Max(0, m_CalculationPoints.Count - 1);
            }
        }

        /// <summary>
        /// Owned by the form once set, and disposed when a different controller replaces it.
        /// </summary>
        private SolarAnalysisController m_SolarAnalysisController = null;
        private List<CalculationPoint> m_CalculationPoints = null;
        /// <summary>
        /// Taken from the controller in SetSolarAnalysisController; while it is null, both sky
        /// views do nothing.
        /// </summary>
        private CumulativeSky m_CumulativeSky = null;
    }
}
