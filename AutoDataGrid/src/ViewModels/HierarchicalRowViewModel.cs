/*
 * Builds a tree of grid rows from a model object: after the base row reads the columns, each
 * constructor calls SetItems, which turns named collection parameters of the model into child
 * rows, parses each against the owning grid's columns and removes the collection from the row's
 * parameters. Children are held in two ways: nested in Items, or, when ForceExpander is on, as
 * rows in the grid's flat Items list that point back through ParentRow. HasItems, SubItems,
 * IsExpanded, ExpandAll and CommonChildType consult both forms. Expansion, sorting, row height,
 * scale and property-change notices are pushed down the nested tree recursively, and Level is a
 * lazily cached depth.
 */
namespace AutoDataGrid.ViewModels
{
    using AutoDataGrid.Converters;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;

    public class HierarchicalRowViewModel : RowViewModel
    {
        #region Fields

        /// <summary>
        /// Row this one was built under; null for a top row. Level and IndentLevel follow this
        /// chain.
        /// </summary>
        protected HierarchicalRowViewModel _parentRow;

        /// <summary>
        /// Nested child rows; SetItems creates the collection when it is missing, so it is non-null
        /// after any constructor.
        /// </summary>
        protected ObservableCollection<HierarchicalRowViewModel> _items;

        /// <summary>
        /// Name of the model collection this row was read from, null for a top row; RefreshItems
        /// gathers these names from the children to know which properties to reread.
        /// </summary>
        protected string _collection;

        /// <summary>
        /// Starts expanded, so new children are visible.
        /// </summary>
        protected bool _isExpanded = true;

        protected bool _forceExpander = false;

        /// <summary>
        /// Expansion state remembered while the row is hidden; SetVisibility restores it when the
        /// row is shown again.
        /// </summary>
        protected bool _expandedSave = true;

        protected bool _isSub = false;

        /// <summary>
        /// -1 means the depth has not been computed yet; the Level getter fills it in on first
        /// read.
        /// </summary>
        protected int _level = -1;

        #endregion

        #region Constructor

        /// <summary>
        /// The four constructors differ only in which base constructor reads the model; each then
        /// stores the collection name and parent row and calls SetItems with autoSet false, so a
        /// null itemsNames builds no children.
        /// </summary>
        public HierarchicalRowViewModel(object model, HierarchicalRowViewModel parentRow, string collection, DataGridViewModel parentGrid = null, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, IEnumerable<string> itemsNames = null, bool orderFromBase = true)
            : base(model, parentGrid, flags, orderFromBase)
        {
            _collection = collection;
            _parentRow = parentRow;
            SetItems(itemsNames, false, flags);
        }

        public HierarchicalRowViewModel(object model, HierarchicalRowViewModel parentRow, IEnumerable<string> names, string collection, DataGridViewModel parentGrid = null, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, IEnumerable<string> itemsNames = null)
            : base(model, names, parentGrid, flags)
        {
            _collection = collection;
            _parentRow = parentRow;
            SetItems(itemsNames, false, flags);
        }

        public HierarchicalRowViewModel(object model, Type type, HierarchicalRowViewModel parentRow, string collection, bool overrideType = false, DataGridViewModel parentGrid = null, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, IEnumerable<string> itemsNames = null, bool orderFromBase = true)
            : base(model, type, overrideType, parentGrid, flags, orderFromBase)
        {
            _collection = collection;
            _parentRow = parentRow;
            SetItems(itemsNames, false, flags);
        }

        public HierarchicalRowViewModel(object model, Type type, HierarchicalRowViewModel parentRow, IEnumerable<string> names, string collection, bool overrideType = false, DataGridViewModel parentGrid = null, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, IEnumerable<string> itemsNames = null)
            : base(model, type, names, overrideType, parentGrid, flags)
        {
            _collection = collection;
            _parentRow = parentRow;
            SetItems(itemsNames, false, flags);
        }

        #endregion

        #region Properties

        public string Collection
        {
            get
            {
                return _collection;
            }
        }

        public HierarchicalRowViewModel ParentRow
        {
            get
            {
                return _parentRow;
            }
            set
            {
                // A new parent changes the depth, so the cached level is cleared and IndentLevel
                // is raised again.
                if (_parentRow != value)
                {
                    _parentRow = value;
                    Level = -1;
                    OnPropertyChanged("ParentRow");
                    OnPropertyChanged("IndentLevel");
                }
            }
        }

        public override bool HasItems
        {
            get
            {
                // True when nested children exist, or, in ForceExpander mode, when any row of the
                // grid's flat list names this row as its ParentRow.
                return (_forceExpander && Parent.Items.OfType<HierarchicalRowViewModel>().Count(item => item.ParentRow == this) > 0) || _items.Count > 0;
            }
        }

        public override bool HasContent
        {
            get
            {
                return base.HasContent || HasItems;
            }
        }

        public ObservableCollection<HierarchicalRowViewModel> Items
        {
            get
            {
                return _items;
            }
            protected set
            {
                if (_items != value)
                {
                    _items = value;
                    OnPropertyChanged("Items");
                    OnPropertyChanged("HasItems");
                    OnPropertyChanged("HasContent");
                }
            }
        }

        public IEnumerable<HierarchicalRowViewModel> SubItems
        {
            get
            {
                // In ForceExpander mode with a grid, children are looked up in the grid's flat
                // list; otherwise the nested Items are returned.
                return (_forceExpander && _parent != null) ? SubItemsInner : _items;
            }
        }

        protected IEnumerable<HierarchicalRowViewModel> SubItemsInner
        {
            get
            {
                // Scans the whole flat list each time it is enumerated, so its cost grows with the
                // grid's row count.
                return _parent.Items.OfType<HierarchicalRowViewModel>().Where(item => item.ParentRow == this);
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    // Children in both the nested and the flat form are shown or hidden to match,
                    // and then the grid rechecks its overall expansion state.
                    foreach (var item in Items)
                    {
                        item.Visibility = _isExpanded;
                    }
                    if (_parent != null)
                    {
                        foreach (var item in SubItemsInner)
                        {
                            item.Visibility = _isExpanded;
                        }
                        _parent.CheckExpanded();
                    }
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public bool ExpandAll
        {
            get
            {
                // True only when this row is expanded and every child in Items, and in the grid's
                // flat list when a grid is set, also reports ExpandAll; an expanded row with no
                // children counts as fully expanded, and a collapsed one never does.
                if (IsExpanded)
                {
                    IEnumerable<HierarchicalRowViewModel> items = Items.OfType<HierarchicalRowViewModel>();
                    int itemsCount = items.Count();
                    int itemsExpandedCount = items.Count(item => item.ExpandAll);
                    if (itemsCount == itemsExpandedCount || itemsCount == 0)
                    {
                        if (_parent != null)
                        {
                            items = SubItemsInner;
                            itemsCount = items.Count();
                            itemsExpandedCount = items.Count(item => item.ExpandAll);
                            return itemsCount == itemsExpandedCount || itemsCount == 0;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            set
            {
                // Depth-first: every descendant is set before this row's own IsExpanded changes.
                foreach (var item in Items)
                {
                    item.ExpandAll = value;
                }
                if (_parent != null)
                {
                    foreach (var item in SubItemsInner)
                    {
                        item.ExpandAll = value;
                    }
                }
                IsExpanded = value;
            }
        }

        public bool ForceExpander
        {
            get
            {
                return _forceExpander;
            }
            set
            {
                if (_forceExpander != value)
                {
                    // The cached depth is dropped here without raising Level.
                    _level = -1;
                    _forceExpander = value;
                    OnPropertyChanged("ForceExpander");
                    OnPropertyChanged("HasItems");
                }
            }
        }

        public bool IsSub
        {
            get
            {
                return _isSub;
            }
            set
            {
                if (_isSub != value)
                {
                    _isSub = value;
                    OnPropertyChanged("IsSub");
                }
            }
        }

        public string ShowRelatedCategories
        {
            get
            {
                // A managed "ShowRelated" text is used as a format string, filled with the display
                // name of the children's common type plus "Group" (children of type Invoice give
                // the key "InvoiceGroup"); without it the managed "ShowRelatedItems" text is used,
                // then the resource text.
                string text = DisplayNameConverter.GetManagedDisplayName("ShowRelated", Manager);
                if (text != null)
                {
                    return string.Format(text, DisplayNameConverter.GetDisplayName(CommonChildType().Name + "Group", Manager));
                }
                return DisplayNameConverter.GetManagedDisplayName("ShowRelatedItems", Manager) ?? Resources.Texts.ShowRelatedItems;
            }
        }

        public int Level
        {
            get
            {
                // Walks up the parent chain once and caches the count: a top row is 0, its child
                // 1, a grandchild 2.
                if (_level < 0)
                {
                    _level = 0;
                    HierarchicalRowViewModel row = this;
                    while (row._parentRow != null)
                    {
                        _level++;
                        row = row.ParentRow;
                    }
                }
                return _level;
            }
            protected set
            {
                if (_level != value)
                {
                    _level = value;
                    OnPropertyChanged("Level");
                }
            }
        }

        public int IndentLevel
        {
            get
            {
                // Top rows get 0 and sub rows indent by their full depth; any other child indents
                // by 1, so a grandchild that is not a sub row shows at 1, while a sub grandchild
                // shows at 2.
                return (ParentRow != null) ? (_isSub ? Level : 1) : 0;
            }
        }

        public override double MaxRowHeight
        {
            get
            {
                return base.MaxRowHeight;
            }
            set
            {
                base.MaxRowHeight = value;
                // Each nested child passes the value on to its own children, so the whole subtree
                // takes the same maximum.
                foreach (var item in _items)
                {
                    item.MaxRowHeight = value;
                }
            }
        }

        public override bool ToSerialize
        {
            get
            {
                // Sub rows are left out of serialization.
                return !_isSub;
            }
        }

        #endregion

        #region Methods

        public void SendItemsPropertyChanged(string name, bool updateRow = true, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField)
        {
            // Notifies each nested child and then recurses into its children, covering the whole
            // subtree depth-first.
            foreach (var item in Items)
            {
                item.SendPropertyChanged(name, updateRow, flags);
                item.SendItemsPropertyChanged(name, updateRow, flags);
            }
        }

        public void SendItemsPropertyChanged(IEnumerable<string> names = null, bool updateRow = true, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField)
        {
            foreach (var item in Items)
            {
                item.SendPropertyChanged(names, updateRow, flags);
                item.SendItemsPropertyChanged(names, updateRow, flags);
            }
        }

        public static void CheckItemsNames(ref IEnumerable<string> itemsNames, bool autoSet)
        {
            if (itemsNames == null)
            {
                // With autoSet, a missing list means the single collection "Items"; without it, no
                // collection is expanded.
                itemsNames = autoSet ? new string[] { "Items" } : new string[0];
            }
        }

        public void SetItems(IEnumerable<string> itemsNames, bool autoSet, BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField)
        {
            CheckItemsNames(ref itemsNames, autoSet);
            // An existing collection is kept, so repeated calls append children rather than
            // replace them.
            if (_items == null)
            {
                _items = new ObservableCollection<HierarchicalRowViewModel>();
            }
            foreach (string name in itemsNames)
            {
                // Only collection parameters become children; other names are passed over.
                if (Parameters[name] is ParameterCollectionViewModel parameter)
                {
                    if (parameter.Value != null)
                    {
                        foreach (var item in parameter.Value)
                        {
                            // Children get the same itemsNames, so collections with those names
                            // are expanded again at every depth. _parent is the owning grid and is
                            // used for each element, so a grid must be set whenever a named
                            // collection has elements.
                            HierarchicalRowViewModel row = new HierarchicalRowViewModel(item, this, name, _parent, flags, itemsNames);
                            _parent.ParseRecord(row, _parent.Columns);
                            _items.Add(row);
                        }
                    }
                    // Removing the parameter keeps the collection from also showing as an ordinary
                    // field of the row.
                    Parameters.Remove(parameter);
                }
            }
            OnPropertyChanged("Items");
            OnPropertyChanged("HasItems");
            OnPropertyChanged("HasParameters");
            OnPropertyChanged("HasContent");
        }

        public void RefreshItems()
        {
            // Child rows are rebuilt from the model's collections they were made from.
            var itemsNames = _items.Select(item => item.Collection).Where(item => item != null).Distinct().ToList();
            // Nothing is rebuilt without a model or grid, or when no child carries a collection
            // name, so a row that had no children stays empty.
            if (_model == null || _parent == null || itemsNames.Count == 0) return;
            _items.Clear();
            foreach (string name in itemsNames)
            {
                // GetProperties without flags lists public instance and static properties; the
                // last one with the matching name is read.
                PropertyInfo property = _type.GetProperties().LastOrDefault(item => item.Name == name);
                if (property != null && property.GetValue(_model) is IEnumerable values)
                {
                    foreach (var item in values)
                    {
                        // Rebuilt children use the default binding flags, not the flags the row
                        // was first built with.
                        HierarchicalRowViewModel row = new HierarchicalRowViewModel(item, this, name, _parent, itemsNames: itemsNames);
                        _parent.ParseRecord(row, _parent.Columns);
                        _items.Add(row);
                    }
                }
            }
            OnPropertyChanged("Items");
            OnPropertyChanged("HasItems");
            OnPropertyChanged("HasContent");
        }

        public void Sort(string columnName, Order order)
        {
            // Each child takes its SortValue from the column and sorts its own children first, so
            // every level is ordered bottom-up.
            foreach (var item in Items)
            {
                item.SetSortValue(columnName);
                item.Sort(columnName, order);
            }
            switch (order)
            {
                case Order.Ascending:
                    // The new collection goes through the setter so that Items, HasItems and
                    // HasContent are raised; OrderBy keeps equal keys in their previous order, and
                    // any Order value other than these two leaves the order unchanged.
                    Items = new ObservableCollection<HierarchicalRowViewModel>(Items.OrderBy(item => item.SortValue));
                    break;
                case Order.Descending:
                    Items = new ObservableCollection<HierarchicalRowViewModel>(Items.OrderByDescending(item => item.SortValue));
                    break;
            }
        }

        public override void SetSortValue(string name)
        {
            base.SetSortValue(name);
        }

        public override void VisualScaleChanged()
        {
            base.VisualScaleChanged();
            foreach (var item in Items)
            {
                item.VisualScaleChanged();
            }
        }

        protected override void SetVisibility(bool value)
        {
            base.SetVisibility(value);
            // Hiding records the current expansion and then collapses; showing restores it, so a
            // row that was collapsed before being hidden stays collapsed.
            if (value)
            {
                IsExpanded = _expandedSave;
            }
            else
            {
                _expandedSave = _isExpanded;
                IsExpanded = value;
            }
        }

        protected Type CommonChildType()
        {
            // Nested children are preferred; with none, the rows of the grid's flat list that
            // point back here are used.
            var items = Items.Count > 0 ? Items.ToArray() : Parent.Items.OfType<HierarchicalRowViewModel>().Where(item => item.ParentRow == this).ToArray();
            if (items.Length > 1)
            {
                Type objectType = typeof(object);
                var types = items.Select(item => item.Type).Where(item => item != null).Distinct().ToArray();
                if (types.Length > 0)
                {
                    // Each pass drops object and replaces every type with its base type until one
                    // type is left; when exactly two remain and one is the other's base, that base
                    // is returned at once. For Dog and Cat, both deriving from Animal, the pair
                    // test fails, the next pass maps both to Animal and Animal is returned; for
                    // Dog and Animal, Animal is returned directly.
                    while (types.Length > 1)
                    {
                        if (types.Length == 2)
                        {
                            if (types[1] == types[0].BaseType) return types[1];
                            if (types[0] == types[1].BaseType) return types[0];
                        }
                        types = types.Where(item => item != objectType).ToArray();
                        types = types.Select(item => item.BaseType).Distinct().ToArray();
                    }
                    return types[0];
                }
                return typeof(object);
            }
            else if (items.Length > 0)
            {
                return items[0].Type;
            }
            else
            {
                return typeof(object);
            }
        }

        public RowViewModel GetRow(object model)
        {
            // Models are compared by reference. Direct children are checked before any subtree,
            // and then each child's subtree is searched in order; only nested Items are searched,
            // and null means no match.
            RowViewModel row = Items.FirstOrDefault(item => item.Model == model);
            if (row != null) return row;
            foreach (var item in _items)
            {
                row = item.GetRow(model);
                if (row != null) return row;
            }
            return null;
        }

        #endregion
    }
}
