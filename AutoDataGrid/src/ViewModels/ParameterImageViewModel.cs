/*
 * Holds an image parameter, caching its width and height whenever the image reference changes so
 * the size properties and the sort key can read them. The button command flips CanStretch rather
 * than changing the image. Display limits come from per-instance caps seeded from static defaults
 * at construction. OnValueChanged raises changes for every size property and Image so bound views
 * resize together. CreateImage builds a bitmap from a URI, optionally decoded at a reduced pixel
 * size.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using AutoDataGrid.Resources;
using System.Windows;
using System.Windows.Controls;
using AutoDataGrid.Controls.DataGrid;

namespace AutoDataGrid.ViewModels
{
    public class ParameterImageViewModel : ParameterWithCommandViewModelTemplate<ImageSource>
    {
        
        #region Members
        protected bool _canStretch = false;

        /// <summary>
        /// Cached from ImageSource.Width and Height in the Value setter; 0 when Value is null.
        /// </summary>
        protected double _width = 0;
        protected double _height = 0;

        protected double _maxWidth = 0;
        protected double _maxHeight = 0;
        #endregion
        #region Constructors
        public ParameterImageViewModel()
            : base()
        {
            Init();
        }
        /// <summary>
        /// The copy takes only the size caps; stretch state and the cached size stay at their
        /// defaults, and it gets its own toggle command, so the button toggles this copy.
        /// </summary>
        public ParameterImageViewModel(ParameterImageViewModel source) : base(source)
        {
            Init();
            _maxWidth = source._maxWidth;
            _maxHeight = source._maxHeight;
        }
        protected ParameterImageViewModel(ImageSource value, RowViewModel parent, string name, bool isFile, bool enabled = true) : base(value, parent, name, enabled, isRemovable: true)
        {
            Init();
        }
        public ParameterImageViewModel(RowViewModel parent, string name, ImageSource value, bool isFile, bool enabled = true) : base(parent, name, value, enabled, isRemovable: true)
        {
            Init();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Read only by Init, so changing these defaults affects only instances built afterwards.
        /// </summary>
        protected static double _maxWidthStatic = 1920;
        public static double MaxImageWidthStatic { get { return _maxWidthStatic; } set { _maxWidthStatic = value; } }

        protected static double _maxHeightStatic = 1080;
        public static double MaxImageHeightStatic { get { return _maxHeightStatic; } set { _maxHeightStatic = value; } }

        protected void Init()
        {
            _maxWidth = _maxWidthStatic;
            _maxHeight = _maxHeightStatic;

            // The content command only toggles stretching.
            _changeContentCommand = new CommandHelper(obj => CanStretch = !_canStretch, null);
        }

        public override ImageSource Value
        {
            get => base.Value;
            set
            {
                if (Value != value)
                {
                    // Size is cached only when the reference changes; assigning the same image
                    // again keeps the earlier values.
                    _width = value != null ? value.Width : 0;
                    _height = value != null ? value.Height : 0;
                    SetValue(value);
                }
            }
        }

        /// <summary>
        /// Sorts by area, for example 200x100 gives 20000; a null image sorts as 0.
        /// </summary>
        public override object SortValue => _width * _height;

        public ImageSource Image { get => Value; set => Value = value; }

        /// <summary>
        /// Minimum is the image size capped at 60, for example a 40x200 image gives 40 and 60.
        /// </summary>
        public double ImageMinWidth => Value != null ? Math.Min(_width, 60) : 0;
        public double ImageMinHeight => Value != null ? Math.Min(_height, 60) : 0;

        public double ImageWidth => _width;
        public double ImageHeight => _height;

        public double ImageMaxWidth
        {
            // Shown size is the image size capped by _maxWidth; with the default caps a 2400x1200
            // image gives 1920 and 1080, while 800x600 stays 800x600. The setter changes only the
            // cap.
            get => Value != null ? Math.Min(_width, _maxWidth) : 0;
            set
            {
                if (_maxWidth != value)
                {
                    _maxWidth = value;
                    OnPropertyChanged("MaxWidth");
                }
            }
        }
        public double ImageMaxHeight
        {
            get => Value != null ? Math.Min(_height, _maxHeight) : 0;
            set
            {
                if (_maxHeight != value)
                {
                    _maxHeight = value;
                    OnPropertyChanged("MaxHeight");
                }
            }
        }
        public bool CanStretch
        {
            get => _canStretch;
            set
            {
                if (_canStretch != value)
                {
                    _canStretch = value;
                    OnPropertyChanged(nameof(CanStretch));
                }
            }
        }

        public override void OnValueChanged()
        {
            base.OnValueChanged();
            OnPropertyChanged(nameof(ImageMinWidth));
            OnPropertyChanged(nameof(ImageMinHeight));
            OnPropertyChanged(nameof(ImageWidth));
            OnPropertyChanged(nameof(ImageHeight));
            OnPropertyChanged(nameof(ImageMaxWidth));
            OnPropertyChanged(nameof(ImageMaxHeight));
            OnPropertyChanged(nameof(Image));
        }
        #endregion

        #region ResourcesPath
        public static BitmapImage CreateImage(string resourcesPath, int width = 30, int height = 30)
        {
            // Decoding at a set size happens when either dimension is non-negative. A negative one
            // becomes 0, which WPF treats as unset, so the aspect ratio follows the other; width
            // 40 with height -1 decodes 40 wide. When both are negative the image loads at its own
            // size.
            if (width >= 0 || height >= 0)
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.Default;
                // DelayCreation postpones creating the image until it is needed.
                image.CreateOptions = BitmapCreateOptions.DelayCreation;
                image.DecodePixelWidth = Math.Max(width, 0);
                image.DecodePixelHeight = Math.Max(height, 0);
                // new Uri(string) needs an absolute URI, such as a pack URI; a relative path
                // throws.
                image.UriSource = new Uri(resourcesPath);
                image.EndInit();
                return image;
            }
            else
                return new BitmapImage(new Uri(resourcesPath));
        }
        #endregion
    }
}
