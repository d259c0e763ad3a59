/*
 * Presents a collection-valued parameter as a row whose button opens a modal data-grid window over
 * its items. The command built in the constructor calls ShowCollection, which clears the cached
 * grid, sets the copy flag and reads Collection, so the grid is built over per-item copies of
 * Value. The window itself comes from the CollectionWindow delegate. When the dialog returns true,
 * assigning its DataGridViewModel to Collection writes its Models back into Value; otherwise Value
 * is left as it was. The cache and copy flag are reset either way, so later reads of Collection
 * wrap Value itself.
 */
using System.Collections;
using System.Collections.Generic;
using AutoDataGrid.Controls.DataGrid;
using System.Windows;
using AutoDataGrid.Resources;
using System.Reflection;
using System;
namespace AutoDataGrid.ViewModels
{
    public class ParameterCollectionViewModel : ParameterWithCommandViewModelTemplate<IEnumerable>
    {
        #region Members
        /// <summary>
        /// Columns hidden from every grid built here; they are passed with RemoveColumns mode, so
        /// the Name column is dropped.
        /// </summary>
        protected static IEnumerable<string> _defaultColumnsToRemove = new string[] { nameof(Name) };

        protected string _windowName = null;

        protected DataGridViewModel _collection = null;
        /// <summary>
        /// Above zero selects the simple window, and zero or more sizes the window by 30 per row.
        /// Only a negative value enables add, copy and delete.
        /// </summary>
        protected int _lockedCount = 0;

        protected SetCollectionConfig _setCollectionConfig = null;
        protected CanShowCollection _canShowCollection = null;
        protected CollectionWindow _collectionWindow = null;
        /// <summary>
        /// Column placed first in the grid; ShowCollection(string) replaces it, and it is read only
        /// when Collection is next built.
        /// </summary>
        protected string _firstColumn = nameof(UsedName);

        /// <summary>
        /// True only while ShowCollection runs, so the dialog edits copies and a cancelled dialog
        /// leaves Value untouched.
        /// </summary>
        protected bool _copy = false;
        #endregion

        #region Constructors
        public ParameterCollectionViewModel(RowViewModel parent, string name, IEnumerable value, int lockedCount = 0, bool enabled = true) : base(parent, name, value, enabled: enabled, isRemovable: true)
        {
            _changeContentCommand = new CommandHelper(obj => ShowCollection(), null);
            _lockedCount = lockedCount;
            _collectionWindow = new CollectionWindow(DefaultWindow);
        }
        #endregion

        #region Properties

        public static IEnumerable<string> DefaultColumnsToRemove => _defaultColumnsToRemove;

        public string FirstColumn => _firstColumn;

        public int LockedCount { get => _lockedCount; set { if (_lockedCount != value) { _lockedCount = value; OnPropertyChanged(nameof(LockedCount)); } } }

        public bool Copy => _copy;

        public override IEnumerable Value
        {
            get => _value;
            set
            {
                if (value != Value)
                {
                    SetValue(value);
                    OnPropertyChanged(nameof(Visible));
                }
            }
        }

        public string WindowName
        {
            get
            {
                if (_windowName == null)
                {
                    _windowName = Name;
                }
                return _windowName;
            }
            set
            {
                if (_windowName != value)
                {
                    _windowName = value;
                    OnPropertyChanged(nameof(WindowName));
                }
            }
        }

        #region ShowCollection
        protected override void DefaultButtonName()
        {
            if (_buttonName == null)
            {
                _buttonName = $"{Texts.Show} {DisplayName}";
            }
        }
        protected override void OnButtonNameChanged()
        {
            base.OnButtonNameChanged();
            ButtonDescription = _buttonName;
        }
        public override bool Visibility
        {
            get
            {
                // Enumerates the value to see if it has an item; a null value has none.
                return base.Visibility && Value != null && Value.GetEnumerator().MoveNext();
            }
            set
            {
                base.Visibility = value;
            }
        }
        protected virtual bool BaseVisibility => base.Visibility;
        public virtual DataGridViewModel Collection
        {
            get
            {
                // The grid is cached until _collection is cleared, which ShowCollection and the
                // setter do.
                if (_collection == null)
                {
                    IEnumerable value = _copy ? CollectionCopy(Value) : Value;
                    _collection = new DataGridViewModel(value, _defaultColumnsToRemove, DataGridViewModel.ColumnsMode.RemoveColumns, Manager, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField, false, false) { FirstColumnName = _firstColumn, Name = this.WindowName, VisualScale = this.VisualScale, Enabled = _enabled };
                    SetCollectionModificationOptions(_collection);
                }
                return _collection;
            }
            set
            {
                // A null grid writes nothing back but still clears the cache. A non-null one
                // replaces Value with its Models, then a hierarchical parent refreshes its items
                // to show the new content.
                if (value != null)
                {
                    Value = value.Models;
                    if (Parent is HierarchicalRowViewModel hierarchicalParent)
                        hierarchicalParent.RefreshItems();
                }
                _collection = null;
            }
        }

        public SetCollectionConfig SetCollectionConfig { get => _setCollectionConfig; set => _setCollectionConfig = value; }

        public CanShowCollection CanShowCollection { get => _canShowCollection; set => _canShowCollection = value; }

        public CollectionWindow CollectionWindow
        {
            get => _collectionWindow;
            set
            {
                if (value != null)
                    _collectionWindow = value;
                else
                    _collectionWindow = new CollectionWindow(DefaultWindow);
            }
        }

        public void SetCollectionModificationOptions(DataGridViewModel dataGrid)
        {
            // Add, copy and delete all follow one flag; the SetCollectionConfig callback runs
            // afterwards, so it can override them.
            dataGrid.CanAdd = dataGrid.CanCopy = dataGrid.CanDelete = CanModifyContent;
            if (SetCollectionConfig != null)
            {
                SetCollectionConfig(dataGrid);
            }
        }
        /// <summary>
        /// Only a negative locked count allows modification; for example 0 or 3 both leave add,
        /// copy and delete off.
        /// </summary>
        protected virtual bool CanModifyContent => _lockedCount < 0;

        public void ShowCollection(string firstColumn = nameof(UsedName))
        {
            _firstColumn = firstColumn;
            ShowCollection();
        }
        protected void ShowCollection()
        {
            // A null CanShowCollection callback means the window may always be shown.
            if (_canShowCollection == null || CanShowCollection())
            {
                _collection = null;
                _copy = true;
                DataGridViewModel dataGrid = Collection;
                Window window = _collectionWindow(dataGrid, this);
                // ShowDialog returns a nullable bool; only true writes back, so false or null
                // discard the edits made on the copies.
                if (window.ShowDialog() == true)
                {
                    Collection = window.DataContext as DataGridViewModel;
                }
                // Reset so that later reads of Collection build over Value itself rather than over
                // copies.
                _collection = null;
                _copy = false;
            }
        }
        public static IEnumerable CollectionCopy(IEnumerable values)
        {
            // Each item is copied with CopyModel into a new list; the source is only enumerated,
            // and a null argument throws when the foreach starts.
            IList<object> newValue = new List<object>();
            foreach (object value in values)
            {
                newValue.Add(ParameterViewModel.CopyModel(value, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField, true));
            }
            return newValue;
        }
        #endregion

        /// <summary>
        /// Rows sort by locked count rather than by the collection content.
        /// </summary>
        public override object SortValue => _lockedCount;

        public override void VisualScaleChanged()
        {
            base.VisualScaleChanged();
            if (_collection != null)
            {
                _collection.VisualScale = VisualScale;
            }
        }

        public override void OnValueChanged()
        {
            base.OnValueChanged();
            OnPropertyChanged(nameof(Collection));
        }

        public override void OnNameChanged()
        {
            base.OnNameChanged();
            OnPropertyChanged(nameof(WindowName));
        }

        public override void OnDisplayNameChanged()
        {
            base.OnDisplayNameChanged();
            // A label that is null or starts with the Show prefix was generated from the old
            // display name, so it is cleared to be regenerated; a custom label is kept.
            if (_buttonName == null || _buttonName.StartsWith($"{Texts.Show} "))
            {
                _buttonName = null;
                OnPropertyChanged(nameof(ButtonName));
                OnPropertyChanged(nameof(ButtonDescription));
            }
        }
        #endregion

        #region Validation
        protected override void ValidateErrorsInner(List<string> errors, string name = null)
        {
            // Only a grid that is currently cached is validated; with none, no errors are added.
            if (_collection != null)
                errors.AddRange(_collection.ValidateErrors());
        }
        #endregion

        #region DefaultWindow
        public Window DefaultWindow(DataGridViewModel dataGrid, ParameterCollectionViewModel collection)
        {
            Window window = LockedCount > 0 ? new SimpleDataGridOKWindow() as Window : new ControlDataGridOKWindow();
            window.DataContext = dataGrid;
            // Height is 110 plus 30 per locked row, or 300 in total for a negative count, then
            // clamped to 400..600. For example 5 rows gives 260, raised to 400; 10 gives 410; 20
            // gives 710, cut to 600.
            window.Height = Math.Min(Math.Max((110 + (LockedCount >= 0 ? (LockedCount * 30) : 190)), 400), 600);
            // At least 480 wide, or the grid's margin width if larger.
            window.Width = Math.Max(dataGrid.MinWidthMargin, 480);
            return window;
        }
        #endregion
    }
}
