/*
 * Writes plugin messages as comments into the Revit journal of the UIApplication given at
 * construction, prefixing each with a fixed plugin tag, plus an exception marker for errors.
 */
using Autodesk.Revit.UI;

namespace EnergyCostRange.Helpers
{
    public class LogCommentToJournal
    {
        private UIApplication _uiApp;
        private string preTagInfo = "[ECRPlugin]: {0}";
        private string preTagException = "[ECRPlugin]: Exception:  {0}";

        public LogCommentToJournal(UIApplication uiApplication)
        {
            this._uiApp = uiApplication;
        }
        public void LogInfo(string infoMessage)
        {
            // Passing true asks Revit to add a timestamp to the journal comment.
            this._uiApp.Application.WriteJournalComment(
                   string.Format(this.preTagInfo, infoMessage), true);
        }

        public void LogException(string exceptionMessage)
        {
            this._uiApp.Application.WriteJournalComment(
                    string.Format(this.preTagException, exceptionMessage), true);
        }
    }
}
