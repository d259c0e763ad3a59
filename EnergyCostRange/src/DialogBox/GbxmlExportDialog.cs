namespace EnergyCostRange.DialogBox
{
    /// <summary>
    /// Modeless message window for a failed gbXML export: the title and the export's error message.
    /// </summary>
    public class GbxmlExportDialog : ErrorDialog
    {
        public GbxmlExportDialog(string title, string message) : base(title, message)
        {
            this.Name = "GbxmlExportDialog";
        }
    }
}
