using EnergyCostRange.DialogBox;

namespace EnergyCostRange
{
    /// <summary>
    /// Modeless progress window shown while the model is exported and submitted. The caller keeps
    /// btnClose disabled during the upload and enables it once the run is submitted; the run's
    /// status is then followed in the background, so closing this window does not stop it.
    /// </summary>
    public class AnalyzeDialog : ErrorDialog
    {
        public AnalyzeDialog() : base("Generate Insight", "Generating Insight: the model is exported and submitted " +
            "for energy analysis. The analysis goes on after this window is closed.")
        {
            this.Name = "AnalyzeDialog";
            this.btnClose.Text = "Close";
        }
    }
}
