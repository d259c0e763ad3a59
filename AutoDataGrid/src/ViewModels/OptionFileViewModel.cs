/*
 * Represents one recently used file as an option, holding its path and pin state. Changing the pin
 * state moves the option within its owning file manager's list so pinned entries stay at the
 * front. Pin images and a fallback button width are static and shared by every instance. Path and
 * pin flag serialize as XML attributes, while images and widths do not.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Media;

namespace AutoDataGrid.ViewModels
{
    [XmlTypeAttribute(TypeName = "File", Namespace = "AutoDataGrid.ViewModels")]
    public class OptionFileViewModel : OptionImageViewModel
    {
        /// <summary>
        /// Null until assigned through PinnedImageStatic or UnpinnedImageStatic.
        /// </summary>
        protected static ImageSource _pinnedImage;
        protected static ImageSource _unpinnedImage;

        protected FileInfo _path;
        protected bool _isPinned;

        /// <summary>
        /// Fallback width, used only when the option's manager is not a ManagementFileViewModel.
        /// </summary>
        protected static double _minButtonWidth = 60.0;

        static OptionFileViewModel()
        {
            _pinnedImage = null;
            _unpinnedImage = null;
        }
        internal OptionFileViewModel() : base()
        {
            _path = null;
            _isPinned = false;
        }
        public OptionFileViewModel(ManagementViewModel management, string name, string fullPath, bool isPinned, ImageSource image, SelectableViewModel viewModel, bool showName = true) : base(management, name, image, viewModel, showName)
        {
            _path = new FileInfo(fullPath);
            _isPinned = isPinned;
        }
        public OptionFileViewModel(ManagementViewModel management, string name, FileInfo path, bool isPinned, ImageSource image, SelectableViewModel viewModel, bool showName = true) : base(management, name, image, viewModel, showName)
        {
            _path = path;
            _isPinned = isPinned;
        }

        [XmlIgnore()]
        public static double MinButtonWidthStatic
        {
            get => _minButtonWidth;
            set => _minButtonWidth = value;
        }
        /// <summary>
        /// Serialized as the Path attribute; the getter yields null when no path is set, and the
        /// setter wraps the text in a new FileInfo.
        /// </summary>
        [XmlAttribute("Path")]
        public string FilePath
        {
            get
            {
                if (_path != null)
                {
                    return _path.FullName;
                }
                else
                {
                    return null;
                }
            }
            set => _path = new FileInfo(value);
        }
        [XmlAttribute("IsPinned")]
        public bool IsPinned
        {
            get => _isPinned;
            set
            {
                if (_isPinned != value)
                {
                    _isPinned = value;
                    // The list is reordered before listeners are notified, so handlers see the
                    // option already in its new place.
                    UpdateManagement();
                    OnPropertyChanged(nameof(IsPinned));
                }
            }
        }
        [XmlIgnore()]
        public override bool EnabledOption => true;

        /// <summary>
        /// Instance wrappers over the shared statics, so bindings on an option can reach them.
        /// </summary>
        [XmlIgnore()]
        public ImageSource PinnedImage => _pinnedImage;

        [XmlIgnore()]
        public ImageSource UnpinnedImage => _unpinnedImage;

        [XmlIgnore()]
        public static ImageSource PinnedImageStatic
        {
            get => _pinnedImage;
            set => _pinnedImage = value;
        }

        [XmlIgnore()]
        public static ImageSource UnpinnedImageStatic
        {
            get => _unpinnedImage;
            set => _unpinnedImage = value;
        }
        [XmlIgnore()]
        public double MinButtonWidth => _management is ManagementFileViewModel ? (_management as ManagementFileViewModel).MinButtonWidth : _minButtonWidth;

        protected void UpdateManagement()
        {
            ManagementFileViewModel management = _management as ManagementFileViewModel;
            // Without a file manager, only the flag changes.
            if (management != null)
            {
                // On unpinning, the count drops first so the target is the first unpinned slot:
                // with 3 pinned and the option at 0, the count becomes 2 and it moves to index 2.
                // On pinning, with 2 pinned and the option at 5, it moves to 2, the end of the
                // pinned block, and the count becomes 3.
                if (!_isPinned)
                    management.PinnedCount--;
                _management.Options.Move(_management.Options.IndexOf(this), management.PinnedCount);
                if (_isPinned)
                    management.PinnedCount++;
            }
        }
    }
}
