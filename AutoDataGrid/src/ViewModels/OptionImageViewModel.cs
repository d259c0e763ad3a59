/*
 * Adds a display image to an option. The image is marked XmlIgnore, so
 * ManagementFileViewModel.Deserialize must assign it again after reading.
 */
using System.Xml.Serialization;
using System.Windows.Media;

namespace AutoDataGrid.ViewModels
{
    [XmlTypeAttribute("OptionWithImage")]
    public class OptionImageViewModel : OptionViewModel
    {
        protected ImageSource _image;

        /// <summary>
        /// Leaves the image null; OptionFileViewModel's parameterless constructor chains here.
        /// </summary>
        internal OptionImageViewModel()
        {
            _image = null;
        }

        public OptionImageViewModel(ManagementViewModel management, string name, ImageSource image, SelectableViewModel viewModel, bool showName = true) : base(management, name, viewModel, showName)
        {
            _image = image;
        }

        [XmlIgnore()]
        public ImageSource Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;
                    OnPropertyChanged(nameof(Image));
                }
            }
        }
    }
}
