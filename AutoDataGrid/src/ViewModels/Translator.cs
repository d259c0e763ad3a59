using AutoDataGrid.Converters;
using AutoDataGrid.Resources;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Gives the library's texts in the current UI culture; views bind to Translator[key], and
    /// re-read it when the view model raises "Translator" after a language switch.
    /// </summary>
    public class Translator
    {
        public string this[string key]
        {
            get { return DisplayNameConverter.GetDisplayName(key, Texts.ResourceManager); }
        }
    }
}
