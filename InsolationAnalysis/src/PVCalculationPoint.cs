/*
 * Turns one calculation point's accumulated insolation into PV energy, a yearly money value and a
 * payback period, using the panel that the setting's panel type selects. getPaybackYears depends
 * on getPVEnergyValue, which depends on getPVEnergy.
 */
using Autodesk.Ecotect.EcotectServices;
using System;

namespace InsolationAnalysis
{
    public class PVCalculationPoint
    {
        private CalculationPoint calcPt;
        private CalculationSetting calcSetting;

        public PVCalculationPoint(CalculationPoint cp, CalculationSetting setting)
        {
            calcPt = cp;
            calcSetting = setting;
        }

        /// <summary>
        /// Negative accumulated results are clamped to zero, so callers never get a value below 0.
        /// </summary>
        public double getValue(EnumResultAccumulator nRa)
        {
            double value = calcPt.getValue(nRa);
            if (value < 0D)
                value = 0.0;
            return value;
        }

        public Boolean hasValidValue()
        {
            return calcPt.hasValidValue();
        }


        public double getPVEnergy()
        {
            // The Sum accumulator gives total insolation, which is scaled by the panel's
            // efficiency.
            double insolation = calcPt.getValue(EnumResultAccumulator.Sum);
            PVPanel Panel = ResultsUtil.GetPanel(calcSetting.PanelType);
            return insolation * Panel.PercentEfficiency;
        }

        public double getPVEnergyValue()
        {
            // Example: with energy 2000 and EnergyCost 0.15, the value is 0.15*2000/1000 = 0.3.
            return  calcSetting.EnergyCost * getPVEnergy() /1000;
        }

        public int getPaybackYears()
        {
            int iPaybackPeriodYears = 0;
            PVPanel Panel = ResultsUtil.GetPanel(calcSetting.PanelType);
            if (Panel != null)
            {
                // No yearly value means the panel never pays back.
                if (getPVEnergyValue() <= 0D)
                {
                    iPaybackPeriodYears = int.MaxValue;
                }
                else if (calcSetting.Escalation < 0.001)
                {
                    // With no escalation, an installed cost of 1000 and a yearly value of 100 give
                    // 10 years; the int cast truncates toward zero.
                    iPaybackPeriodYears = (int)(Panel.InstalledCostPerAreaSquareMeter / getPVEnergyValue());
                }
                else
                {
                    double escalation = calcSetting.Escalation / 100.0;
                    // Escalation is a percent. With 5, a cost of 1000 and a value of 100:
                    // log10(1000*0.05/100+1)/log10(1.05) = log10(1.5)/log10(1.05) ≈ 8.3, which is
                    // cast to 8.
                    iPaybackPeriodYears = (int)(Math.Log10(Panel.InstalledCostPerAreaSquareMeter * escalation / getPVEnergyValue() + 1) / Math.Log10(escalation + 1));
                }
            }
            // Negative results are floored to 0, and a null panel leaves 0.
            if (iPaybackPeriodYears < 0)
                iPaybackPeriodYears = 0;
            return iPaybackPeriodYears;
        }
    }
}
