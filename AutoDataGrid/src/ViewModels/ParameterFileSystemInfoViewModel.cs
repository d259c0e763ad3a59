/*
 * Edits a file or folder path as a parameter whose button opens a browse dialog. Init sets the
 * command to BrowseFile and fixes whether the row means a file or a folder; the parameterless
 * constructor means a file. A chosen path goes through FullName, which wraps it in a FileInfo or
 * DirectoryInfo, sets Value and raises the FullName change. The Value setter then copies the
 * extension into FileExtension. After a successful browse the optional OpenFileAction callback
 * runs.
 */
using System.Windows.Controls;
using AutoDataGrid.Resources;
using System.IO;
using System.Windows.Forms;

namespace AutoDataGrid.ViewModels
{
    public class ParameterFileSystemInfoViewModel : ParameterWithCommandViewModelTemplate<FileSystemInfo>
    {
        #region Members
        protected string _fileTypeName = null;

        protected string _fileExtension = null;
        /// <summary>
        /// True selects FileInfo values and file dialogs; false selects DirectoryInfo values and a
        /// folder browser.
        /// </summary>
        protected bool _isFile = false;

        protected OpenFileAction _openFileAction;
        public OpenFileAction OpenFileAction { get => _openFileAction; set => _openFileAction = value; }

        protected bool _showPath = true;

        protected bool _allowAllFiles = true;
        #endregion
        #region Constructors
        public ParameterFileSystemInfoViewModel() : base()
        {
            Init();
        }
        public ParameterFileSystemInfoViewModel(ParameterFileSystemInfoViewModel source) : base(source)
        {
            Init(source._isFile);
        }
        protected ParameterFileSystemInfoViewModel(FileSystemInfo value, RowViewModel parent, string name, bool isFile, bool enabled = true) : base(value, parent, name, enabled, isRemovable: true)
        {
            Init(isFile);
        }
        public ParameterFileSystemInfoViewModel(RowViewModel parent, string name, FileSystemInfo value, bool isFile, bool enabled = true) : base(parent, name, value, enabled, isRemovable: true)
        {
            Init(isFile);
        }
        #endregion

        #region Properties
        protected void Init(bool isFile = true)
        {
            _changeContentCommand = new CommandHelper(obj => BrowseFile(), null);
            _isFile = isFile;
        }

        #region Values
        public string FullName
        {
            get => Value != null ? Value.FullName : null;
            set
            {
                if (value != FullName)
                {
                    // The same string becomes a FileInfo or DirectoryInfo according to _isFile,
                    // not according to what exists on disk.
                    Value = _isFile ? new FileInfo(value) as FileSystemInfo : new DirectoryInfo(value) as FileSystemInfo;
                    FilePropertyChanges();
                }
            }
        }

        public override FileSystemInfo Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                // The extension is stored into _fileExtension, so it survives a later null Value
                // and still drives the dialog's default extension and filter.
                if(Value != null)
                {
                    FileExtension = Value.Extension;
                }
            }
        }

        /// <summary>
        /// Value's own extension wins whenever Value is set; the stored field is only the fallback.
        /// </summary>
        public string FileExtension { get => ValueExtension ?? _fileExtension; set { if (_fileExtension != value) { _fileExtension = value; OnPropertyChanged(nameof(FileExtension)); } } }

        protected string ValueExtension
        {
            get
            {
                if (Value != null)
                    return Value.Extension;
                else
                    return null;
            }
        }
        public string FileTypeName { get => _fileTypeName; set { if (_fileTypeName != value) { _fileTypeName = value; OnPropertyChanged(nameof(FileTypeName)); } } }

        public bool ShowPath
        {
            get => _showPath;
            set
            {
                if (_showPath != value)
                {
                    _showPath = value;
                    OnPropertyChanged(nameof(ShowPath));
                }
            }
        }
        /// <summary>
        /// When false, only the specified file extension can be used (when specified), when true, all files can be chosen
        /// </summary>
        public bool AllowAllFiles
        {
            get => _allowAllFiles;
            set
            {
                if (_allowAllFiles != value)
                {
                    _allowAllFiles = value;
                    OnPropertyChanged(nameof(AllowAllFiles));
                }
            }
        }
        #endregion

        #region ButtonCommand
        protected override void DefaultButtonName()
        {
            if (_buttonName == null)
                _buttonName = Texts.BrowseFiles;
        }
        protected override void DefaultButtonDescription()
        {
            if (_buttonDescription == null)
                _buttonDescription = Texts.BrowseFilesDescription;
        }
        public void BrowseFile()
        {
            if (_isFile)
            {
                // With no current value a save dialog is used so a new file can be named; an
                // existing value gets an open dialog.
                FileDialog d = Value == null ? new SaveFileDialog() : new OpenFileDialog() as FileDialog;
                if (Value != null)
                {
                    // Starts in the file's folder; a DirectoryInfo value starts in itself.
                    d.InitialDirectory = Value is FileInfo ? (Value as FileInfo).DirectoryName : Value.FullName;
                }
                d.DefaultExt = FileExtension;
                // Example: with Value null, FileExtension set to csv and AllowAllFiles true, the
                // filter is the current-file-type text with (*.csv)|*.csv, a bar, then the
                // all-files text with (*.*)|*.*. The bar between the two pairs appears only when
                // both are present.
                string filter = (!string.IsNullOrEmpty(d.DefaultExt) ? $"{_fileTypeName ?? Texts.CurrentFileType} (*.{d.DefaultExt})|*.{d.DefaultExt}" : "") +
                    ((!string.IsNullOrEmpty(d.DefaultExt) && _allowAllFiles) ? "|" : string.Empty) +
                    (_allowAllFiles ? $"{Texts.AllFiles} (*.*)|*.*" : string.Empty);
                // With no extension and AllowAllFiles false the filter is empty and is not
                // assigned, leaving the dialog's default.
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    d.Filter = filter;
                }
                if (d.ShowDialog() == DialogResult.OK)
                {
                    if (d is SaveFileDialog)
                    {
                        // A new name, or a confirmed replacement, is created or truncated as an
                        // empty file and its stream disposed at once. Declining returns without
                        // touching Value or running the callback.
                        if (!File.Exists(d.FileName) || MessageBox.Show(Texts.ConfirmReplaceFile, Texts.Warning, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            File.Create(d.FileName).Dispose();
                        }
                        else
                            return;
                    }
                    // Setting FullName rebuilds Value and raises the change before the callback
                    // runs.
                    FullName = d.FileName;
                    if (_openFileAction != null)
                        _openFileAction.Invoke();
                }
            }
            else
            {
                // Folder mode uses no extension, filter or replace prompt.
                FolderBrowserDialog d = new FolderBrowserDialog();
                if (Value != null)
                {
                    d.SelectedPath = Value.FullName;
                }
                if (d.ShowDialog() == DialogResult.OK)
                {
                    FullName = d.SelectedPath;
                    if (_openFileAction != null)
                        _openFileAction.Invoke();
                }
            }
        }
        #endregion

        protected void FilePropertyChanges()
        {
            OnPropertyChanged(nameof(FullName));
        }
        public override string ValidateValue() => PropertyValidation.ValidateFile(FullName);
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "FileName":
                    // FileName is validated the same way as FullName.
                    case nameof(FullName):
                        return SetErrors(columnName, PropertyValidation.ValidateFile(FullName));
                    case nameof(FileExtension):
                    case nameof(FileTypeName):
                        // Extension and type name never report errors.
                        return null;
                    default:
                        return base[columnName];
                }
            }
        }

        /// <summary>
        /// Rows sort by full path; a null value sorts as a null string.
        /// </summary>
        public override object SortValue => FullName;

        #endregion
    }
}
