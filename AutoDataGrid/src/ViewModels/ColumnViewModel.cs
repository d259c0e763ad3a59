/*
 * Describes one column of a data grid: its name, localized display name and description, symbol,
 * unit, limits, width bounds, visibility, enabled state and sort settings, each raising a property
 * change when its value differs. Display texts come from DisplayNameConverter, using either an
 * explicit resource manager or the parent grid's. Changing Visibility or Enabled pushes the new
 * value to the same-named parameter in every row of the parent grid. ChangeOrder steps through the
 * Order values, and SortColumnName combines the display name with an order mark and sort step for
 * the header.
 */
using AutoDataGrid.Converters;
using AutoDataGrid.Resources;
using AutoDataGrid.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;

namespace AutoDataGrid.ViewModels
{
    [Serializable]
    public class ColumnViewModel : BaseViewModel
    {
        public bool CanSort
        {
            get { return _canSort; }
            set
            {
                if (_canSort != value)
                {
                    this._canSort = value;
                    OnPropertyChanged("CanSort");
                }
            }
        }

        public int SortStep
        {
            get { return _sortStep; }
            set
            {
                if (_sortStep != value)
                {
                    this._sortStep = value;
                    // A step of 0 means no number is appended in SortColumnName.
                    OnPropertyChanged("SortStep");
                }
            }
        }

        public Order Order
        {
            get { return _order; }
            set
            {
                if (_order != value)
                {
                        this._order = value;
                        OnPropertyChanged("Order");
                }
            }
        }

        public ColumnType ColumnType
        {
            get { return _columnType; }
            set
            {
                if (_columnType != value)
                {
                    this._columnType = value;
                    OnPropertyChanged("ColumnType");
                }
            }
        }

        public string Unit
        {
            get { return _unit; }
            set
            {
                if (_unit != value)
                {
                    this._unit = value;
                    OnPropertyChanged("Unit");
                }
            }
        }

        public string Limits
        {
            get { return _limits; }
            set
            {
                if (_limits != value)
                {
                    this._limits = value;
                    OnPropertyChanged("Limits");
                }
            }
        }

        public void ChangeOrder()
        {
            // Cycles None, Ascending, Descending, None; the default branch also maps any other
            // Order value to Ascending.
            switch (this.Order)
            {
                default:
                    this.Order = Order.Ascending;
                    break;
                case Order.Ascending:
                    this.Order = Order.Descending;
                    break;
                case Order.Descending:
                    this.Order = Order.None;
                    break;
            }
        }

        public string OrderMark
        {
            get
            {
                // No mark is shown for None or for any value other than Ascending and Descending.
                switch (this.Order)
                {
                    default:
                        return string.Empty;
                    case Order.Ascending:
                        return Texts.OrderAscending;
                    case Order.Descending:
                        return Texts.OrderDescending;
                }
            }
        }

        public string SortColumnName
        {
            get
            {
                // Splitting on both mark texts and keeping the first piece strips any mark already
                // in the display name; the display name must not be null. Example: display name
                // Width, Order Ascending and SortStep 2 give Width, then the ascending mark, then
                // 2; with SortStep 0 no number is added.
                var data = _displayName.Split(new string[] { Texts.OrderAscending, Texts.OrderDescending }, StringSplitOptions.None);
                return data[0] + this.OrderMark + ((this.SortStep == 0) ? string.Empty : this.SortStep.ToString());
            }

            set
            {
                // Ignores the assigned value and only raises the notification, giving callers a
                // way to refresh the header after Order or SortStep change, since those setters do
                // not raise it.
                this.OnPropertyChanged("SortColumnName");
            }
        }

        #region Constructor and destructor
        protected string _name;
        protected string _displayName;
        protected string _symbol;
        protected string _description;
        protected string _unit;
        protected string _limits;

        protected double _minWidth = 0;
        protected double _maxWidth = 3840;
        protected bool _visibility = true;
        protected bool _enabled = true;
        protected bool _canSort = true;
        /// <summary>
        /// Sort state and parent are left out of binary serialization, so a deserialized column
        /// comes back without them.
        /// </summary>
        [NonSerialized]
        protected Order _order = Order.None;
        [NonSerialized]
        protected int _sortStep = 0;
        protected ColumnType _columnType = ColumnType.DataColumn;

        [NonSerialized]
        protected DataGridViewModel _parent;

        /// <summary>
        /// Parameterless constructor for serializers; leaves names and texts null.
        /// </summary>
        public ColumnViewModel()
        {
        }

        public ColumnViewModel(DataGridViewModel parent, string name)
        {
            _parent = parent;
            this.Name = name;
            // Any failure of the resource lookup is swallowed, leaving DisplayName and Description
            // unset; without a parent, Manager is null and is passed on as null.
            try
            {
                this.DisplayName = DisplayNameConverter.GetDisplayName(name, Manager);
                // The description key is the name with Description appended, so a column named
                // Width looks up WidthDescription.
                this.Description = DisplayNameConverter.GetManagedDisplayName(name + "Description", Manager);
            }
            catch
            {
            }
        }

        internal ResourceManager Manager
        {
            // Null when there is no parent, through the null-conditional access.
            get { return Parent?.Manager; }
        }

        /// <summary>
        /// Uses the given resource manager rather than the parent's, and an explicit description
        /// skips the lookup; unlike the parent-first constructor, lookup failures are not caught.
        /// </summary>
        public ColumnViewModel(string name, string symbol = null, string description = null, System.Resources.ResourceManager manager = null, DataGridViewModel parent = null)
        {
            _parent = parent;
            this.Name = name;
            this.DisplayName = DisplayNameConverter.GetDisplayName(name, manager);
            this.Symbol = symbol;
            this.Description = description ?? DisplayNameConverter.GetManagedDisplayName(name + "Description", manager);
            // Unit starts null; the field is set directly, so no Unit change is raised.
            _unit = null;
        }

        /// <summary>
        /// Takes the display name as given; only a missing description is looked up, through the
        /// parent's resource manager.
        /// </summary>
        public ColumnViewModel(DataGridViewModel parent, string name, string displayName, string symbol = null, string description = null)
        {
            _parent = parent;
            this.Name = name;
            this.DisplayName = displayName;
            this.Symbol = symbol;
            this.Description = description ?? DisplayNameConverter.GetManagedDisplayName(name + "Description", Manager);
            _unit = null;
        }

        #endregion

        #region Name
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        #endregion

        #region Display name
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    OnPropertyChanged("DisplayName");
                    // SortColumnName is derived from the display name, so its change is announced
                    // too.
                    this.OnPropertyChanged("SortColumnName");
                }
            }
        }
        #endregion

        #region Symbol
        public string Symbol
        {
            get { return _symbol; }
            set
            {
                if (_symbol != value)
                {
                    _symbol = value;

                    OnPropertyChanged("Symbol");
                }
            }
        }
        #endregion

        #region Description
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        #endregion

        #region MinWidth
        public double MinWidth
        {
            get { return _minWidth; }
            set
            {
                if (_minWidth != value)
                {
                    _minWidth = value;
                    OnPropertyChanged("MinWidth");
                }
            }
        }
        #endregion

        #region MaxWidth
        public double MaxWidth
        {
            get { return _maxWidth; }
            set
            {
                if (_maxWidth != value)
                {
                    _maxWidth = value;
                    OnPropertyChanged("MaxWidth");
                }
            }
        }
        #endregion

        #region Visibility
        public bool Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    // Rows are updated before the notification, so listeners see the parameters
                    // already changed.
                    OnVisibilityChange();
                    OnPropertyChanged("Visibility");
                }
            }
        }

        #endregion

        #region Enabled
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnEnabledChange();
                    OnPropertyChanged("Enabled");
                }
            }
        }
        #endregion

        #region Parent
        public DataGridViewModel Parent
        {
            get { return _parent; }
            set
            {
                if (_parent != value)
                {
                    _parent = value;
                    // Changing Parent also changes which resource manager Manager returns and
                    // which rows receive Enabled and Visibility updates.
                    OnPropertyChanged("Parent");
                }
            }
        }
        #endregion

        /// <summary>
        /// Looks up each row's parameter by this column's name and skips rows whose lookup yields
        /// null; does nothing when the column has no parent.
        /// </summary>
        protected void OnEnabledChange()
        {
            if (_parent != null)
            {
                foreach (var row in _parent.Items)
                {
                    ParameterViewModel param = row.Parameters[this._name];
                    if (param != null) param.Enabled = this._enabled;
                }
            }
        }

        /// <summary>
        /// Same lookup as OnEnabledChange, copying the visibility flag instead.
        /// </summary>
        protected void OnVisibilityChange()
        {
            if (_parent != null)
            {
                foreach (var row in _parent.Items)
                {
                    ParameterViewModel param = row.Parameters[this._name];
                    if (param != null) param.Visibility = this._visibility;
                }
            }
        }

    }
}
