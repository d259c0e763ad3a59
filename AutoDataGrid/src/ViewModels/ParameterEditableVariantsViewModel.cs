/*
 * Grid parameter view models whose value is chosen from a list of variants that the grid may
 * extend. Each constructor gives its base a placeholder value, an empty variant array and a
 * disabled state. It then sets _isEditable from the real collection and only after that assigns
 * Values and Value. The generic class re-announces a combined value-and-variants tuple whenever
 * either part changes. The file-system subclass adds a browse command that opens a file or folder
 * dialog, appends the choice to the list when the list can grow, and selects it; the string and
 * int subclasses differ only in how they convert edited text back.
 */
using AutoDataGrid.Models.Tuple;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Модель данных свойства грида с единичным выбором варианта значения
    /// </summary>
    public abstract class ParameterEditableVariantsViewModel<T> : ParameterVariantsViewModel<T>
    {
        /// <summary>
        /// The base receives placeholders (default value, empty array, disabled); the real data is
        /// assigned below, once _isEditable is known.
        /// </summary>
        public ParameterEditableVariantsViewModel(RowViewModel parent, string name, T value, IEnumerable<T> values, bool enabled = true): base(parent, name, default(T), new T[0], false)
        {
            // Editable only for a growable, writable IList: a List<T> qualifies, an array does not
            // because it is fixed size, and a ReadOnlyCollection does not because it is read-only.
            _isEditable = values is IList && !(values as IList).IsFixedSize && !(values as IList).IsReadOnly;
            Values = values;
            Value = value;
            // Both Enabled and Active follow the enabled argument.
            Enabled = Active = enabled;
        }

        /// <summary>
        /// A new tuple is built from the current Value and Values on each read; with no setter it
        /// is read-only to bindings.
        /// </summary>
        public SerializableTuple<T, IEnumerable<T>> ValueEditableVariants
        {
            get { return new SerializableTuple<T, IEnumerable<T>>(Value, Values); }
        }

        /// <summary>
        /// Re-announces the tuple so bindings to ValueEditableVariants refresh when the variants
        /// change; OnValueChanged does the same for the value.
        /// </summary>
        public override void OnValuesChanged()
        {
            base.OnValuesChanged();
            OnPropertyChanged("ValueEditableVariants");
        }

        public override void OnValueChanged()
        {
            base.OnValueChanged();
            OnPropertyChanged("ValueEditableVariants");
        }
    }

    /// <summary>
    /// Модель данных свойства грида с единичным выбором варианта значения: имя файла ( FileInfo, DirectoryInfo)
    /// </summary>
    public class ParameterEditableVariantsViewModelFileSystemInfo : ParameterEditableVariantsViewModel<FileSystemInfo>, Interfaces.IChangeCommand
    {
        #region Fields

        /// <summary>
        /// Chooses between the open-file dialog and the folder dialog in BrowseFile.
        /// </summary>
        protected bool _isFile;

        protected CommandHelper _changeContentCommand;

        protected bool _showPath = true;

        #endregion

        #region Ctors

        /// <summary>
        /// Unlike the sibling subclasses, enabled is forwarded to the base here, and Active is
        /// later forced to true whatever enabled is.
        /// </summary>
        public ParameterEditableVariantsViewModelFileSystemInfo(RowViewModel parent, string name, FileSystemInfo value, IEnumerable<FileSystemInfo> values, bool? isFile, bool enabled = true)
            : base(parent, name, null, new FileSystemInfo[0], enabled)
        {
            _isEditable = values is IList && !(values as IList).IsFixedSize && !(values as IList).IsReadOnly;
            Values = values;
            Value = value;

            // The command ignores its parameter and always runs BrowseFile.
            _changeContentCommand = new CommandHelper(obj =>
            {
                BrowseFile();
            }, null);

            // An explicit isFile wins; otherwise a FileInfo value, or failing that a FileInfo
            // first variant, makes this a file picker. Example: isFile null, value null and values
            // [DirectoryInfo] give false, so the folder dialog is used.
            _isFile = isFile.HasValue ? isFile.Value : value is System.IO.FileInfo || (values != null && values.FirstOrDefault() is System.IO.FileInfo);

            Active = true;
        }

        #endregion Ctors

        #region Properties

        public CommandHelper ChangeContentCommand
        {
            get
            {
                return _changeContentCommand;
            }
            set
            {
                _changeContentCommand = value;
            }
        }

        /// <summary>
        /// Список полных имен фалов
        /// </summary>
        public ObservableCollection<string> FullNames
        {
            // A fresh copy on each read, so edits to it do not reach Values; OnValuesChanged
            // re-announces it.
            get { return new ObservableCollection<string>(Values.Select(item => item.FullName)); }
        }

        /// <summary>
        /// Полный путь
        /// </summary>
        public string FullName
        {
            get { return Value != null ? Value.FullName : null; }
            set
            {
                if (value != FullName)
                {
                    // Text entered here always becomes a FileInfo, even when the parameter picks
                    // folders.
                    Value = new System.IO.FileInfo(value);
                }
            }
        }

        /// <summary>
        /// Расширение файла
        /// </summary>
        public string FileExtension
        {
            get { return Value != null ? Value.Extension : null; }
        }

        /// <summary>
        /// Имя кнопки для выбора файла
        /// </summary>
        public string ButtonName
        {
            get { return Resources.Texts.BrowseFiles; }
        }

        /// <summary>
        /// Описание кнопки для выбора файла
        /// </summary>
        public string ButtonDescription
        {
            get { return Resources.Texts.BrowseFilesDescription; }
        }

        /// <summary>
        /// Обозначает показывать ли полный путь
        /// </summary>
        public bool ShowPath
        {
            get { return _showPath; }
            set
            {
                if (_showPath != value)
                {
                    _showPath = value;
                    OnPropertyChanged("ShowPath");
                }
            }
        }

        #endregion Properties

        #region Methods

        public void BrowseFile()
        {
            if (_isFile)
            {
                System.Windows.Forms.FileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
                if (Value != null)
                {
                    // For a file the dialog opens in the file's directory; for a folder it opens
                    // inside the folder itself.
                    fileDialog.InitialDirectory = Value is System.IO.FileInfo ? (Value as System.IO.FileInfo).DirectoryName : Value.FullName;
                }
                fileDialog.DefaultExt = FileExtension;
                // With FileExtension ".txt" the filter starts with the current-type label, "
                // (*.txt)|*.txt|", and then the all-files pair; with no value only the all-files
                // pair remains.
                fileDialog.Filter = (FileExtension != null ? Resources.Texts.CurrentFileType + " (*" + FileExtension + ")|*" + FileExtension + "|" : "") + Resources.Texts.AllFiles + " (*.*)|*.*";
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.IO.FileInfo fileinfo = new System.IO.FileInfo(fileDialog.FileName);
                    // The chosen entry joins the variants before it becomes Value.
                    UpdateList(fileinfo);
                    Value = fileinfo;
                }
            }
            else
            {
                System.Windows.Forms.FolderBrowserDialog fileDialog = new System.Windows.Forms.FolderBrowserDialog();
                if (Value != null)
                {
                    fileDialog.SelectedPath = Value.FullName;
                }
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.IO.DirectoryInfo dinfo = new System.IO.DirectoryInfo(fileDialog.SelectedPath);
                    UpdateList(dinfo);
                    Value = dinfo;
                }
            }
        }

        protected void UpdateList(FileSystemInfo info)
        {
            // An entry already in Values is not added again; otherwise it is appended only when
            // Values is an IList that can grow, and only then is the change announced.
            if (!Values.Contains(info))
            {
                if (Values is IList && !(Values as IList).IsFixedSize)
                {
                    (Values as IList).Add(info);
                    OnValuesChanged();
                }
            }
        }

        /// <summary>
        /// Валидация текущего содержимого свойства
        /// </summary>
        /// <returns></returns>
        public override string ValidateValue()
        {
            return PropertyValidation.ValidateFile(FullName);
        }

        public override string this[string columnName]
        {
            get
            {
                // FileName and FullName share file validation, which is recorded through
                // SetErrors; FileTypeName never reports an error; other columns go to the base
                // indexer.
                switch (columnName)
                {
                    case "FileName":
                    case "FullName": return SetErrors(columnName, PropertyValidation.ValidateFile(FullName));
                    case "FileTypeName": return null;
                    default: return base[columnName];
                }
            }
        }

        #endregion Methods

        /// <summary>
        /// FileName, FullName and FileExtension are all derived from Value, so each is
        /// re-announced.
        /// </summary>
        public override void OnValueChanged()
        {
            base.OnValueChanged();
            OnPropertyChanged("FileName");
            OnPropertyChanged("FullName");
            OnPropertyChanged("FileExtension");
        }

        public override void OnValuesChanged()
        {
            base.OnValuesChanged();
            OnPropertyChanged("FullNames");
        }

        /// <summary>
        /// Rows sort by the full path string, or by null when there is no value.
        /// </summary>
        public override object SortValue
        {
            get
            {
                return FullName;
            }
        }

        public override void ConvertBack(object value)
        {
            // Goes through the FullName setter, so the text becomes a FileInfo.
            FullName = value.ToString();
        }
    }

    /// <summary>
    /// Enabled follows the argument, but Active is always true.
    /// </summary>
    public class ParameterEditableVariantsViewModelString : ParameterEditableVariantsViewModel<string>
    {
        public ParameterEditableVariantsViewModelString(RowViewModel parent, string name, string value, IEnumerable<string> values, bool enabled = true) : base(parent, name, null, new string[] { }, false)
        {
            _isEditable = values is IList && !(values as IList).IsFixedSize && !(values as IList).IsReadOnly;
            Values = values;
            Value = value;
            Enabled = enabled;
            Active = true;
        }

        public override void ConvertBack(object value)
        {
            Value = value as string;
        }
    }

    public class ParameterEditableVariantsViewModelInt : ParameterEditableVariantsViewModel<int>
    {
        public ParameterEditableVariantsViewModelInt(RowViewModel parent, string name, int value, IEnumerable<int> values, bool enabled = true) : base(parent, name, 0, new int[] { }, false)
        {
            _isEditable = values is IList && !(values as IList).IsFixedSize && !(values as IList).IsReadOnly;
            Values = values;
            Value = value;
            Enabled = Active = enabled;
        }

        public override void ConvertBack(object value)
        {
            // Text that is not an integer makes int.Parse throw a FormatException.
            Value = int.Parse(value.ToString());
        }
    }
}
