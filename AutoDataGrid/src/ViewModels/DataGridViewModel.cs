using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using AutoDataGrid.Converters;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// A grid built from a list of objects: one row per object, one column per property.
    /// Rows can be added, copied, deleted, moved and sorted; the models and the column settings
    /// can be saved to a file and loaded again (binary serialization).
    /// </summary>
    public class DataGridViewModel : CommonControlViewModel
    {
        /// <summary>How a list of column names is applied: the only columns, or columns left out.</summary>
        public enum ColumnsMode
        {
            SetColumns,
            RemoveColumns
        }

        protected const BindingFlags DefaultFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField;

        protected ObservableRowCollection _items = new ObservableRowCollection();
        protected ObservableColumnDictionary _columns = new ObservableColumnDictionary();
        protected RowViewModel _selectedRecord;
        protected Order _order = Order.None;
        /// <summary>Columns whose cells are kept hidden and get no column.</summary>
        protected List<string> _ignoredColumns = new List<string>();
        protected ResourceManager _manager;
        protected Type _selectedType;
        protected string _firstColumnName;
        protected double _visualScale = 1;
        protected double _maxRowHeight = 300;
        protected bool _canAdd = true;
        protected bool _canCopy = true;
        protected bool _canDelete = true;
        protected bool _canSaveLoad = true;
        protected Dictionary<string, int> _precisions = new Dictionary<string, int>();
        protected ModelUpdateInner _modelUpdateInner;
        protected CommandHelper _addRecordCommand, _copyRecordCommand, _deleteRecordCommand, _moveUpRecordCommand, _moveDownRecordCommand, _sortCommand;

        #region Constructors

        public DataGridViewModel(ResourceManager manager = null)
            : base()
        {
            _manager = manager;
            _addRecordCommand = new CommandHelper(obj => AddRecord(), obj => CanAdd);
            _copyRecordCommand = new CommandHelper(obj => CopyRecord(), obj => CanCopyRecord);
            _deleteRecordCommand = new CommandHelper(obj => DeleteRecord(), obj => CanDeleteRecord);
            _moveUpRecordCommand = new CommandHelper(obj => MoveUpRecord(), obj => CanMoveUpRecord);
            _moveDownRecordCommand = new CommandHelper(obj => MoveDownRecord(), obj => CanMoveDownRecord);
            _sortCommand = new CommandHelper(obj => ChangeOrder(obj as string), null);
            // A language switch reaches the grid through the translators' list.
            BaseViewModelWithTranslatorSingletonPlain.TranslatorViewModels.Add(this);
        }

        public DataGridViewModel(IEnumerable<RowViewModel> records, ResourceManager manager = null, bool isRoot = true)
            : this(records, (Type)null, (IEnumerable<ColumnViewModel>)null, manager, isRoot)
        { }

        public DataGridViewModel(IEnumerable objects, ResourceManager manager = null, BindingFlags flags = DefaultFlags, bool reference = true, bool isRoot = true)
            : this(objects, (Type)null, (IEnumerable<ColumnViewModel>)null, manager, flags, reference, isRoot)
        { }

        public DataGridViewModel(IEnumerable<RowViewModel> records, IEnumerable<ColumnViewModel> columns, ResourceManager manager = null, bool isRoot = true)
            : this(records, (Type)null, columns, manager, isRoot)
        { }

        public DataGridViewModel(IEnumerable objects, Type type, ResourceManager manager = null, BindingFlags flags = DefaultFlags, bool reference = true, bool isRoot = true)
            : this(objects, type, (IEnumerable<ColumnViewModel>)null, manager, flags, reference, isRoot)
        { }

        public DataGridViewModel(IEnumerable<RowViewModel> records, Type type, IEnumerable<ColumnViewModel> columns, ResourceManager manager = null, bool isRoot = true)
            : this(manager)
        {
            _canSaveLoad = isRoot;
            _selectedType = type;
            SetColumns(columns);
            AddRecords(records);
        }

        public DataGridViewModel(IEnumerable objects, Type type, IEnumerable<ColumnViewModel> columns, ResourceManager manager = null, BindingFlags flags = DefaultFlags, bool reference = true, bool isRoot = true)
            : this(manager)
        {
            _canSaveLoad = isRoot;
            _selectedType = type;
            SetColumns(columns);
            AddObjects(objects, columns?.Where(item => item.ColumnType == ColumnType.DataColumn).Select(item => item.Name).ToList(), flags, reference);
        }

        public DataGridViewModel(IEnumerable objects, IEnumerable<string> columns, ColumnsMode mode = ColumnsMode.SetColumns, ResourceManager manager = null, BindingFlags flags = DefaultFlags, bool reference = true, bool isRoot = true)
            : this(objects, null, columns, mode, manager, flags, reference, isRoot)
        { }

        public DataGridViewModel(IEnumerable objects, Type type, IEnumerable<string> columns, ColumnsMode mode = ColumnsMode.SetColumns, ResourceManager manager = null, BindingFlags flags = DefaultFlags, bool reference = true, bool isRoot = true)
            : this(manager)
        {
            _canSaveLoad = isRoot;
            _selectedType = type;
            if (mode == ColumnsMode.RemoveColumns && columns != null)
            {
                _ignoredColumns.AddRange(columns);
                columns = null;
            }
            AddObjects(objects, columns, flags, reference);
        }

        /// <summary>Rows for the objects (or copies of them), with only the named columns if any.</summary>
        protected void AddObjects(IEnumerable objects, IEnumerable<string> columns, BindingFlags flags, bool reference)
        {
            if (objects == null) return;
            foreach (object item in objects)
            {
                if (item == null) continue;
                if (_selectedType == null) _selectedType = item.GetType();
                object model = reference ? item : ParameterViewModel.CopyModel(item, flags, true);
                RowViewModel row = columns != null ? NewRowViewModel(model, columns, flags) : NewRowViewModel(model, flags);
                AddRow(row);
            }
            _selectedRecord = null;
        }

        protected void AddRecords(IEnumerable<RowViewModel> records)
        {
            if (records == null) return;
            foreach (var row in records)
            {
                if (_selectedType == null) _selectedType = row.Type;
                AddRow(row);
            }
        }

        protected void SetColumns(IEnumerable<ColumnViewModel> columns)
        {
            if (columns == null) return;
            foreach (var column in columns)
            {
                column.Parent = this;
                _columns.Add(column);
            }
        }

        #endregion

        #region Properties

        public ObservableRowCollection Items
        {
            get { return _items; }
        }

        public ObservableColumnDictionary Columns
        {
            get { return _columns; }
            set
            {
                if (_columns != value)
                {
                    _columns = value;
                    OnPropertyChanged("Columns");
                }
            }
        }

        /// <summary>Resources of the column names; the shared manager when none was given.</summary>
        public new ResourceManager Manager
        {
            get { return _manager ?? CommonControlViewModel.Manager; }
            set { _manager = value; }
        }

        public RowViewModel SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                if (_selectedRecord != value)
                {
                    _selectedRecord = value;
                    OnPropertyChanged("SelectedRecord");
                    OnRecordsChanged();
                }
            }
        }

        /// <summary>Type of new records.</summary>
        public Type SelectedType
        {
            get { return _selectedType; }
            set { _selectedType = value; }
        }

        /// <summary>The models of the rows to save, in the order of the rows.</summary>
        public IEnumerable Models
        {
            get { return _items.Where(item => item.ToSerialize).Select(item => item.Model).ToList(); }
        }

        /// <summary>
        /// Name of a first column that shows a property of each row (e.g. its name) rather than a cell.
        /// </summary>
        public string FirstColumnName
        {
            get { return _firstColumnName; }
            set
            {
                if (_firstColumnName != value)
                {
                    var old = _firstColumnName != null ? _columns[_firstColumnName] : null;
                    if (old != null && old.ColumnType == ColumnType.ObjectNameColumn) _columns.Remove(old);
                    _firstColumnName = value;
                    if (value != null && _columns[value] == null)
                    {
                        _columns.Insert(0, new ColumnViewModel(this, value) { ColumnType = ColumnType.ObjectNameColumn, CanSort = false });
                    }
                    OnPropertyChanged("FirstColumnName");
                }
            }
        }

        public double VisualScale
        {
            get { return _visualScale; }
            set
            {
                if (_visualScale != value)
                {
                    _visualScale = value;
                    OnPropertyChanged("VisualScale");
                    OnPropertyChanged("Height");
                    OnPropertyChanged("ExpanderHeight");
                    OnPropertyChanged("FontSize");
                    foreach (var row in _items)
                    {
                        row.VisualScaleChanged();
                    }
                }
            }
        }

        public double Height
        {
            get { return 18 * _visualScale; }
        }

        public double ExpanderHeight
        {
            get { return 24 * _visualScale; }
        }

        public double FontSize
        {
            get { return 12 * _visualScale; }
        }

        public double MaxRowHeight
        {
            get { return _maxRowHeight * _visualScale; }
            set
            {
                if (_maxRowHeight != value)
                {
                    _maxRowHeight = value;
                    OnPropertyChanged("MaxRowHeight");
                }
            }
        }

        /// <summary>Width the grid needs: the minimum widths of the visible columns plus a margin.</summary>
        public double MinWidthMargin
        {
            get { return _columns.Where(item => item.Visibility).Sum(item => item.MinWidth) + 40 * _visualScale; }
        }

        public bool CanAdd
        {
            get { return _canAdd; }
            set { if (_canAdd != value) { _canAdd = value; OnPropertyChanged("CanAdd"); } }
        }

        public bool CanCopy
        {
            get { return _canCopy; }
            set { if (_canCopy != value) { _canCopy = value; OnPropertyChanged("CanCopy"); OnRecordsChanged(); } }
        }

        public bool CanDelete
        {
            get { return _canDelete; }
            set { if (_canDelete != value) { _canDelete = value; OnPropertyChanged("CanDelete"); OnRecordsChanged(); } }
        }

        public bool CanSaveLoad
        {
            get { return _canSaveLoad; }
            set { if (_canSaveLoad != value) { _canSaveLoad = value; OnPropertyChanged("CanSaveLoad"); } }
        }

        /// <summary>Decimal places per column name for floating-point cells.</summary>
        public Dictionary<string, int> Precisions
        {
            get { return _precisions; }
            set { _precisions = value; }
        }

        /// <summary>Hook run after each write-back of a cell into its model.</summary>
        public ModelUpdateInner ModelUpdateInner
        {
            get { return _modelUpdateInner; }
            set { _modelUpdateInner = value; }
        }

        /// <summary>Extension of table files, without the dot.</summary>
        public static string DefaultFileExtension
        {
            get { return "adg"; }
        }

        public CommandHelper AddRecordCommand { get { return _addRecordCommand; } }
        public CommandHelper CopyRecordCommand { get { return _copyRecordCommand; } }
        public CommandHelper DeleteRecordCommand { get { return _deleteRecordCommand; } }
        public CommandHelper MoveUpRecordCommand { get { return _moveUpRecordCommand; } }
        public CommandHelper MoveDownRecordCommand { get { return _moveDownRecordCommand; } }
        /// <summary>Sorts by the column named in the command parameter, switching its order.</summary>
        public CommandHelper SortCommand { get { return _sortCommand; } }

        /// <summary>Names of the data columns, in order.</summary>
        protected virtual IEnumerable<string> ColumnNames
        {
            get { return _columns.Where(item => item.ColumnType == ColumnType.DataColumn).Select(item => item.Name).ToList(); }
        }

        public virtual bool CanCopyRecord
        {
            get { return _canCopy && _selectedRecord != null && _items.Contains(_selectedRecord); }
        }

        public virtual bool CanDeleteRecord
        {
            get { return _canDelete && _selectedRecord != null; }
        }

        public virtual bool CanMoveUpRecord
        {
            get { return _selectedRecord != null && _items.IndexOf(_selectedRecord) > 0; }
        }

        public virtual bool CanMoveDownRecord
        {
            get
            {
                int index = _selectedRecord != null ? _items.IndexOf(_selectedRecord) : -1;
                return index >= 0 && index < _items.Count - 1;
            }
        }

        #endregion

        #region Names and display

        public override void ChangeDisplayName()
        {
            DisplayName = DisplayNameConverter.GetDisplayName(_name, Manager);
        }

        /// <summary>
        /// After a language switch: the columns whose names the resources hold are named again (a
        /// unit shown after the name stays), then the rows and their cells, which read the columns.
        /// </summary>
        public override void OnTranslationChange()
        {
            foreach (var column in _columns)
            {
                string translated = DisplayNameConverter.GetManagedDisplayName(column.Name, Manager);
                if (translated == null) continue;
                // The unit HideParameterUnits put after the name, with the spaces before it.
                string shown = column.DisplayName ?? string.Empty;
                string unitText = "(" + column.Unit + ")";
                bool unitShown = column.Unit != null && shown.EndsWith(unitText);
                column.DisplayName = translated + (unitShown ? shown.Substring(shown.Remove(shown.Length - unitText.Length).TrimEnd().Length) : string.Empty);
            }
            foreach (var row in _items)
            {
                TranslateRow(row);
            }
            base.OnTranslationChange();
        }

        protected static void TranslateRow(RowViewModel row)
        {
            row.OnTranslationChange();
            foreach (var parameter in row.Parameters.Values)
            {
                parameter.OnTranslationChange();
            }
            if (row is HierarchicalRowViewModel hRow && hRow.Items != null)
            {
                foreach (var child in hRow.Items)
                {
                    TranslateRow(child);
                }
            }
        }

        public string GetDisplayName(string name)
        {
            ColumnViewModel column = _columns[name];
            return column != null && column.DisplayName != null ? column.DisplayName : DisplayNameConverter.GetDisplayName(name, Manager);
        }

        public string GetSymbol(string name)
        {
            return _columns[name]?.Symbol;
        }

        public string GetDescription(string name)
        {
            ColumnViewModel column = _columns[name];
            return column != null ? column.Description : DisplayNameConverter.GetManagedDisplayName(name + "Description", Manager);
        }

        public override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            foreach (var row in _items)
            {
                row.Enabled = Enabled;
            }
        }

        /// <summary>
        /// Called when a hierarchical row is expanded or collapsed; the grid keeps no expansion
        /// state of its own.
        /// </summary>
        public void CheckExpanded()
        {
        }

        /// <summary>
        /// Hides the units in the cells of a unit type and shows the unit in the column header instead.
        /// </summary>
        public void HideParameterUnits(int type, string spaces)
        {
            foreach (var row in _items)
            {
                row.HideUnits(type);
            }
            var first = _items.FirstOrDefault();
            if (first == null) return;
            foreach (var parameter in first.Parameters.Values.OfType<ParameterUnitValueViewModel>().Where(item => item.UnitType == type))
            {
                ColumnViewModel column = _columns[parameter.Name];
                if (column != null)
                {
                    column.Unit = parameter.Unit;
                    column.DisplayName = string.IsNullOrEmpty(parameter.Unit) ? GetColumnBaseName(column) : $"{GetColumnBaseName(column)}{spaces}({parameter.Unit})";
                }
            }
        }

        /// <summary>Hides the units of all unit types, see HideParameterUnits(int, string).</summary>
        public void HideParameterUnits(string spaces)
        {
            var first = _items.FirstOrDefault();
            if (first == null) return;
            foreach (int type in first.Parameters.Values.OfType<ParameterUnitValueViewModel>().Select(item => item.UnitType).Distinct().ToList())
            {
                HideParameterUnits(type, spaces);
            }
        }

        protected string GetColumnBaseName(ColumnViewModel column)
        {
            return DisplayNameConverter.GetDisplayName(column.Name, Manager);
        }

        #endregion

        #region Rows

        /// <summary>
        /// Fits a row to the columns: adds a column for each new cell, and gives the cells the
        /// enabled state, visibility and unit of their columns. Ignored columns stay hidden.
        /// </summary>
        public void ParseRecord(RowViewModel row, ObservableColumnDictionary columns)
        {
            if (row.Parent == null) row.Parent = this;
            foreach (ParameterViewModel parameter in row.Parameters.Values)
            {
                if (_ignoredColumns.Contains(parameter.Name))
                {
                    parameter.Visibility = false;
                    continue;
                }
                ColumnViewModel column = columns[parameter.Name];
                if (column == null)
                {
                    columns.Add(new ColumnViewModel(this, parameter.Name));
                    continue;
                }
                if (column.Parent == null) column.Parent = this;
                if (!column.Enabled) parameter.Enabled = false;
                parameter.Visibility = column.Visibility;
                if (column.Unit != null && parameter is ParameterUnitValueViewModel unitParameter)
                {
                    unitParameter.UnitChange = column.Unit;
                }
            }
        }

        public void AddRow(RowViewModel row)
        {
            InsertRow(_items.Count, row);
        }

        public void InsertRow(int index, RowViewModel row)
        {
            row.Parent = this;
            ParseRecord(row, _columns);
            _items.Insert(Math.Max(0, Math.Min(index, _items.Count)), row);
            OnRecordsChanged();
        }

        /// <summary>Adds the column of the row expanders (hierarchical grids) in front.</summary>
        public void AddExpanderColumn()
        {
            if (!_columns.Any(item => item.ColumnType == ColumnType.ExpanderColumn))
            {
                _columns.Insert(0, new ColumnViewModel(this, "Expander", string.Empty) { ColumnType = ColumnType.ExpanderColumn, CanSort = false });
            }
        }

        /// <summary>Adds a new record's row at the end of the grid.</summary>
        protected void ProcessRecord(RowViewModel row, BindingFlags flags)
        {
            AddRow(row);
            AfterRowAdd(row, flags);
        }

        /// <summary>Fits a row just added to the columns and selects it.</summary>
        protected void AfterRowAdd(RowViewModel row, BindingFlags flags)
        {
            ParseRecord(row, _columns);
            row.Enabled = Enabled;
            SelectedRecord = row;
            OnPropertyChanged("Models");
        }

        /// <summary>
        /// Puts the child rows of hierarchical rows into the grid's own rows, each after its parent,
        /// the parents keeping an expander for them.
        /// </summary>
        public void MakeRecordsCollectionFlat()
        {
            for (int i = 0; i < _items.Count; ++i)
            {
                var row = _items[i] as HierarchicalRowViewModel;
                if (row != null && row.Items != null && row.Items.Count > 0)
                {
                    var children = row.Items.ToList();
                    row.Items.Clear();
                    row.ForceExpander = true;
                    int index = i;
                    foreach (var child in children)
                    {
                        child.Visibility = row.IsExpanded && row.Visibility;
                        InsertRow(++index, child);
                    }
                    row.OnPropertyChanged("HasItems");
                }
            }
        }

        public virtual RowViewModel NewRowViewModel(object obj, BindingFlags flags, bool orderFromBase = true)
        {
            return new RowViewModel(obj, this, flags, orderFromBase);
        }

        public virtual RowViewModel NewRowViewModel(object obj, IEnumerable<string> columns, BindingFlags flags)
        {
            return new RowViewModel(obj, columns, this, flags);
        }

        /// <summary>
        /// Adds a record of the selected type at the end of the grid; when the type cannot be
        /// created, copies the selected record instead.
        /// </summary>
        public virtual RowViewModel AddRecord(BindingFlags flags = DefaultFlags)
        {
            Type type = _selectedType ?? _selectedRecord?.Type ?? _items.FirstOrDefault()?.Type;
            object model;
            try
            {
                model = Activator.CreateInstance(type);
            }
            catch
            {
                if (_selectedRecord == null) SelectedRecord = _items.FirstOrDefault();
                return _selectedRecord != null ? CopyRecord(flags) : null;
            }
            var columns = ColumnNames;
            RowViewModel row = columns.Any() ? NewRowViewModel(model, columns, flags) : NewRowViewModel(model, flags);
            ProcessRecord(row, flags);
            return row;
        }

        /// <summary>Adds a deep copy of the selected record's model after it.</summary>
        public virtual RowViewModel CopyRecord(BindingFlags flags = DefaultFlags)
        {
            if (_selectedRecord == null) return null;
            object model = ParameterViewModel.CopyModel(_selectedRecord.Model, flags, true);
            var columns = ColumnNames;
            RowViewModel row = columns.Any() ? NewRowViewModel(model, columns, flags) : NewRowViewModel(model, flags);
            InsertRow(_items.IndexOf(_selectedRecord) + 1, row);
            AfterRowAdd(row, flags);
            return row;
        }

        /// <summary>Deletes the selected record and selects its neighbour.</summary>
        public void DeleteRecord()
        {
            if (!CanDeleteRecord) return;
            int index = _items.IndexOf(_selectedRecord);
            DeleteRecordInner();
            _selectedRecord = null;
            SelectedRecord = _items.Count > 0 ? _items[Math.Max(0, Math.Min(index, _items.Count - 1))] : null;
            OnPropertyChanged("Models");
        }

        /// <summary>Removes the selected record's row from the grid (or from its parent row).</summary>
        public virtual void DeleteRecordInner()
        {
            var row = _selectedRecord;
            if (row == null) return;
            if (!_items.Remove(row) && row is HierarchicalRowViewModel hRow && hRow.ParentRow != null)
            {
                hRow.ParentRow.Items.Remove(hRow);
            }
            OnRecordsChanged();
        }

        public void MoveUpRecord()
        {
            if (CanMoveUpRecord)
            {
                int index = _items.IndexOf(_selectedRecord);
                _items.Move(index, index - 1);
                OnRecordsChanged();
            }
        }

        public void MoveDownRecord()
        {
            if (CanMoveDownRecord)
            {
                int index = _items.IndexOf(_selectedRecord);
                _items.Move(index, index + 1);
                OnRecordsChanged();
            }
        }

        /// <summary>The row of a model, or null.</summary>
        public virtual RowViewModel GetRow(object model)
        {
            return _items.FirstOrDefault(item => item.Model == model);
        }

        protected void OnRecordsChanged()
        {
            OnPropertyChanged("CanCopyRecord");
            OnPropertyChanged("CanDeleteRecord");
            OnPropertyChanged("CanMoveUpRecord");
            OnPropertyChanged("CanMoveDownRecord");
            _copyRecordCommand?.OnCanExecuteChanged();
            _deleteRecordCommand?.OnCanExecuteChanged();
            _moveUpRecordCommand?.OnCanExecuteChanged();
            _moveDownRecordCommand?.OnCanExecuteChanged();
        }

        #endregion

        #region Updates

        /// <summary>
        /// After a cell was written into its model: runs the grid's hook and reads the row back
        /// from the model, since a setter may change other properties.
        /// </summary>
        public void AllUpdates(RowViewModel row, string name, bool updateName, BindingFlags flags)
        {
            _modelUpdateInner?.Invoke(row, name, updateName, flags);
            if (row != null)
            {
                row.SendPropertyChanged((IEnumerable<string>)null, true, flags);
                if (updateName)
                {
                    row.OnPropertyChanged("Name");
                    row.OnPropertyChanged("DisplayName");
                }
            }
            OnPropertyChanged("Models");
        }

        /// <summary>Reads the property name (all if null) of the given rows (all if null) back from their models.</summary>
        public virtual void SendPropertyChanged(string name, IEnumerable<int> rows = null, bool updateRow = true, BindingFlags flags = DefaultFlags)
        {
            foreach (var row in rows != null ? rows.Select(index => _items[index]) : _items.ToList())
            {
                row.SendPropertyChanged(name, updateRow, flags);
            }
        }

        public virtual void SendPropertyChanged(IEnumerable<string> names = null, IEnumerable<int> rows = null, bool updateRow = true, BindingFlags flags = DefaultFlags)
        {
            foreach (var row in rows != null ? rows.Select(index => _items[index]) : _items.ToList())
            {
                row.SendPropertyChanged(names, updateRow, flags);
            }
        }

        /// <summary>Errors of all visible cells, with their row names.</summary>
        public List<string> ValidateErrors()
        {
            var errors = new List<string>();
            foreach (var row in _items)
            {
                AddRowErrors(row, errors);
            }
            return errors;
        }

        protected static void AddRowErrors(RowViewModel row, List<string> errors)
        {
            errors.AddRange(row.ValidateErrors());
            if (row is HierarchicalRowViewModel hRow && hRow.Items != null)
            {
                foreach (var child in hRow.Items)
                {
                    AddRowErrors(child, errors);
                }
            }
        }

        #endregion

        #region Sort

        /// <summary>Switches the order of a column (ascending, descending, none) and sorts by it.</summary>
        public void ChangeOrder(string columnName)
        {
            ColumnViewModel column = columnName != null ? _columns[columnName] : null;
            if (column == null || !column.CanSort) return;
            foreach (var other in _columns.Where(item => item != column))
            {
                other.Order = Order.None;
                other.SortColumnName = null;
            }
            column.ChangeOrder();
            column.SortColumnName = null;
            _order = column.Order;
            Sort(columnName);
        }

        /// <summary>
        /// Sorts the rows by the column in the grid's current order (rows keep their order when it
        /// is none). Child rows shown in the grid stay after their parent rows.
        /// </summary>
        public virtual void Sort(string columnName)
        {
            if (_order == Order.None) return;
            foreach (var row in _items)
            {
                row.SetSortValue(columnName);
            }
            var sorted = new List<RowViewModel>();
            AddSorted(_items.Where(item => !(item is HierarchicalRowViewModel h) || h.ParentRow == null || !_items.Contains(h.ParentRow)).ToList(), sorted);
            for (int i = 0; i < sorted.Count; ++i)
            {
                int index = _items.IndexOf(sorted[i]);
                if (index != i) _items.Move(index, i);
            }
            OnRecordsChanged();
        }

        protected void AddSorted(List<RowViewModel> rows, List<RowViewModel> sorted)
        {
            IEnumerable<RowViewModel> ordered = _order == Order.Descending
                ? rows.OrderByDescending(item => item.SortValue, SortComparer.Instance)
                : rows.OrderBy(item => item.SortValue, SortComparer.Instance);
            foreach (var row in ordered.ToList())
            {
                sorted.Add(row);
                AddSorted(_items.Where(item => item is HierarchicalRowViewModel h && h.ParentRow == row).ToList(), sorted);
            }
        }

        /// <summary>Compares sort values: nulls first, comparable values of one type, else as text.</summary>
        protected class SortComparer : IComparer<object>
        {
            public static readonly SortComparer Instance = new SortComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null) return x == null ? (y == null ? 0 : -1) : 1;
                if (x.GetType() == y.GetType() && x is IComparable comparable) return comparable.CompareTo(y);
                return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Saves the models of the rows to a file (binary serialization) and, if asked, the
        /// columns to the file's ".settings" file.
        /// </summary>
        public virtual void Serialize(string fileName, FileMode mode = FileMode.Create, bool serializeColumns = true)
        {
            using (var stream = new FileStream(fileName, mode))
            {
                new BinaryFormatter().Serialize(stream, Models.Cast<object>().ToArray());
            }
            if (serializeColumns)
            {
                SerializeColumns(fileName + ".settings", mode);
            }
            SetTableName(fileName);
        }

        /// <summary>Saves the data columns (names, display names, widths, states, units).</summary>
        public void SerializeColumns(string fileName, FileMode mode = FileMode.Create)
        {
            using (var stream = new FileStream(fileName, mode))
            {
                new BinaryFormatter().Serialize(stream, _columns.Where(item => item.ColumnType == ColumnType.DataColumn).ToArray());
            }
        }

        /// <summary>Columns saved by SerializeColumns, or null when the file does not exist.</summary>
        public static IEnumerable<ColumnViewModel> DeserializeColumns(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return new BinaryFormatter().Deserialize(stream) as ColumnViewModel[];
            }
        }

        /// <summary>Models saved by Serialize, or null when the file does not exist.</summary>
        public static IEnumerable DeserializeRecords(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return new BinaryFormatter().Deserialize(stream) as IEnumerable;
            }
        }

        /// <summary>
        /// Columns of a table being loaded: without given columns, the saved ones; with
        /// RemoveColumns, the saved ones less the given ones; with SetColumns, the given ones.
        /// </summary>
        public static void ProcessColumns(string fileName, ref IEnumerable<ColumnViewModel> columns, ColumnsMode mode)
        {
            IEnumerable<ColumnViewModel> saved = DeserializeColumns(fileName + ".settings");
            if (columns == null)
            {
                columns = saved;
            }
            else if (mode == ColumnsMode.RemoveColumns)
            {
                var removed = columns.Select(item => item.Name).ToList();
                columns = saved?.Where(item => !removed.Contains(item.Name)).ToList();
            }
        }

        /// <summary>Names the grid after its table file.</summary>
        public void SetTableName(string fileName)
        {
            Name = Path.GetFileNameWithoutExtension(fileName);
        }

        #endregion
    }
}
