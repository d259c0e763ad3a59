/*
 * Builds the view model for one data-grid row by reflecting over a model object. Each property
 * that the binding flags select and whose value can be read becomes a named ParameterViewModel; a
 * value with no such properties becomes a single parameter named after its type. Every parameter
 * is created through a per-type delegate table. Edits flow back through UpdateModel, which writes
 * the property with the matching model-writer delegate and then hands the change to the parent
 * grid. UpdateRow and SendPropertyChanged go the other way: they pull current model values into
 * the parameters and raise change notifications. The three delegate tables are static, keyed by
 * exact Type, filled once by the static constructor, editable through SetAdd, SetUpdateModel,
 * SetUpdateRow and SetType, and shared by every row. A static column dictionary, static display
 * defaults and fixed layout fallbacks serve rows that have no parent grid.
 */
namespace AutoDataGrid.ViewModels {
    using AutoDataGrid.Converters;
    using AutoDataGrid.Models;
    using AutoDataGrid.Models.Tuple;
    using AutoDataGrid.Models.Tuple.SpecializedOverrides;
    using AutoDataGrid.Resources;
    using AutoDataGrid.ViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.Windows;
    using System.Windows.Media;
    /// <summary>
    /// A row keeps two name-keyed maps in step. Parameters holds the view models shown in the grid,
    /// and _columnTypes holds the Type under which each one was registered; that recorded Type
    /// later picks both the model-writer and the row-refresh delegate. _model and _type describe
    /// the object being edited. _parent, when set, supplies columns, scale, heights, font size and
    /// the resource manager; without it the row falls back to the static column dictionary and
    /// fixed numbers. Derived rows can override HasItems, HasContent, MaxRowHeight, SetVisibility,
    /// SetSortValue and ToSerialize.
    /// </summary>
    public class RowViewModel : CommonControlViewModel {
        //Attributes

        //START Static display cpp-like

        ///<summary>
        /// property from H (Display/Model/ClassX.h) line 125 - 0: Code invisible; 1: Code visible
        ///</summary>
        public static bool CodeVisibilityStatic = true;
        ///<summary>
        /// property from H (Display/Model/ClassX.h) line 120 - 0: Name invisible; 1: Name visible
        ///</summary>
        public static bool NameVisibilityStatic = true;
        ///<summary>
        /// property from H (Display/Model/ClassX.h) line 155 - 0: Parameters collapsed; 1: Parameters visible
        ///</summary>
        public static bool AreParametersExpandedStatic = false;
        ///<summary>
        /// property from H (Display/Model/ClassX.h) line 145 - 0: Expansion to parameters is not possible; 1: Expansion in parameters is possible
        ///</summary>
        public static bool CanExpandStatic = true;
        /// <summary>
        /// Static dictionary of columns shared between all instances of RowViewModel without parent
        /// property from H (Display/Model/ClassX.h) line 190 - collection of columns
        /// </summary>
        protected static ObservableColumnDictionary _columns = null;

        //END Static display cpp-like

        /// <summary>
        /// Object that was inserted to the constructor. If it is not <c>null</c>, properties
        ///  of object are modified using parameters of this RowViewModel.
        /// </summary>
        protected object _model;
        /// <summary>
        /// Value, after which is element sorted.
        /// </summary>
        protected object _sortValue;
        /// <summary>
        /// property from H (Display/Model/ClassX.h) line 275 - collection of parameters
        /// </summary>
        protected ObservableParameterDictionary _parameters;
        /// <summary>
        /// Type of model.
        /// </summary>
        protected Type _type;
        
        //START Static modify methods
        
        ///<summary>
        ///RowViewModel<AddParam>[]
        ///</summary>
        protected static Dictionary<Type, Action<RowViewModel, Type, string, object, bool>> _addParamMethods =
            new Dictionary<Type, Action<RowViewModel, Type, string, object, bool>>();
        ///<summary>
        ///RowViewModel<UpdateModel>[]
        ///</summary>
        protected static Dictionary<Type, Action<ParameterViewModel, PropertyInfo, object>> _updateModelMethods =
            new Dictionary<Type, Action<ParameterViewModel, PropertyInfo, object>>();
        ///<summary>
        ///RowViewModel<UpdateRow>[]
        ///</summary>
        protected static Dictionary<Type, Action<ParameterViewModel, PropertyInfo, object>> _updateRowMethods =
            new Dictionary<Type, Action<ParameterViewModel, PropertyInfo, object>>();
        
        //END Static modify methods

        /// <summary>
        /// property from H (Display/Model/ClassX.h) line 155 - default value of MaxRowHeight
        /// </summary>
        protected static double _maxHeightDefault = 300;
        /// <summary>
        /// Types of parameters, by name of parameter.
        /// </summary>
        protected Dictionary<string, Type> _columnTypes;
        /// <summary>
        /// Data grid, which contains this row.
        /// property from H (Display/Model/ClassX.h) line 70
        /// </summary>
        protected DataGridViewModel _parent;
        //New attributes from Static H part
        protected bool _nameVisibility = NameVisibilityStatic;
        /// <summary>
        /// The four instance flags copy the static defaults when each row is constructed. Changing
        /// a ...Static field later affects only rows created afterwards, and a row's own setters
        /// never write back to the statics. For example, setting CodeVisibilityStatic to false
        /// hides the code only in rows built after that assignment.
        /// </summary>
        protected bool _codeVisibility = CodeVisibilityStatic;
        protected bool _areParametersExpanded = AreParametersExpandedStatic;
        protected bool _canExpand = CanExpandStatic;
        //New attributes from Static CPP part
        /// <summary>
        /// static definition of static constructor RowViewModel()
        /// </summary>
        static RowViewModel() {
            // Static field initializers run before this body, so the three delegate dictionaries
            // already exist when AddDefaultMethods fills them. It uses Dictionary.Add, which
            // throws on a key that is already present. An exception here would surface as a
            // TypeInitializationException and leave the whole class unusable, so extra or
            // replacement registrations belong in SetAdd, SetUpdateModel, SetUpdateRow or SetType.
            AddDefaultMethods();
        }
        /// <summary>
        /// Unscaled widths. NameWidth and CodeWidth multiply them by VisualScale and return 0 when
        /// the matching visibility flag is off. For example, at scale 1.25 the name width is 160 ×
        /// 1.25 = 200 and the code width is 40 × 1.25 = 50. Their setters raise no notification.
        /// </summary>
        protected double _nameWidthBase = 160;
        protected double _codeWidthBase = 40;
        //Constructors
        //Constructor<A>
        protected RowViewModel(
            object model,
            DataGridViewModel parent = null)
            : base() {
            _parent = parent;
            // Going through the Model setter also records the model's runtime type in _type. With
            // a null model _type stays null, which is why every public constructor checks _model
            // before reflecting, and why the B2 and C2 constructors can then fill _type from their
            // explicit type argument.
            Model = model;//_model = model;
            // Both maps start empty and are filled together by AddParameter, which records the
            // column type before invoking the per-type creation delegate.
            _parameters = new ObservableParameterDictionary();
            _columnTypes = new Dictionary<string, Type>();
            // Assigning the field rather than the Enabled property skips any change handling the
            // property performs, so OnEnabledChanged does not run here. Whether each parameter is
            // editable at creation comes from the enabled argument passed to AddParameter.
            _enabled = true;
        }
        //Constructor<B>
        public RowViewModel(
            object model,
            DataGridViewModel parent = null,
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField,
            bool orderFromBase = true
            )
            : this(model, parent) {
            // Nothing is reflected for a null model: the row keeps no parameters and its _type
            // stays null.
            if (_model != null) {
                // Properties come grouped by declaring class, with base classes first by default,
                // so parameter order follows the inheritance chain. For example, with Derived :
                // Base, Base's properties come before Derived's.
                PropertyInfo[] properties = GetOrderedProperties(_type, flags, orderFromBase);
                // A type with no properties under these flags (int, double, an enum) is treated as
                // one value instead of a record. A string is not in that group: its public Length
                // property is found, so a string model yields a Length parameter rather than the
                // text itself.
                if (properties.Length > 0) {//Is object complex?
                    // The editable flag is SetMethod != null. SetMethod also returns a non-public
                    // setter, so a property with a private set counts as editable here, while a
                    // get-only property becomes a disabled parameter.
                    foreach (PropertyInfo property in properties) {
                        // Any exception while reading or adding a property skips just that
                        // property and the loop continues. For example, an indexer such as
                        // string's Chars needs index arguments, so GetValue throws and no
                        // parameter is created for it. A getter that throws is skipped the same
                        // way.
                        try {
                            AddParameter(
                                property.PropertyType,
                                property.GetValue(_model),
                                property.Name,
                                property.SetMethod != null,
                                flags
                                );
                        } catch {
                            //Parameter will not be added, if _model doesn't implement property.
                            //Safe, so no exceptions are thrown outside.
                        }
                    }
                } else {
                    //If type is simple (int, double, enum...)
                    AddParameter(_type, model, _type.Name, true, flags);
                }
            }
        }
        //Constructor<C>
        public RowViewModel(
            object model,
            IEnumerable<string> names,
            DataGridViewModel parent = null,
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField
            )
            : this(model, parent) {
            // Only properties whose names are listed get parameters, and they are added in the
            // order of names, not in declaration order. Names that match no property under flags
            // are ignored.
            if (_model != null) {
                int matches = 0;
                // Properties are fetched once and then searched linearly for each name. When two
                // properties share a name, the first one reflection returns is used.
                IEnumerable<PropertyInfo> properties = _type.GetProperties(flags);
                if (names != null) {//Is there any amount of parameters?
                    foreach (string name in names) {
                        PropertyInfo property = properties.FirstOrDefault(item => item.Name == name);
                        if (property != null) {
                            AddParameter(
                                property.PropertyType,
                                property.GetValue(_model),
                                name,
                                property.SetMethod != null,
                                flags
                                );
                            // Counts the listed names that found a property; the count only
                            // decides whether the fallback below runs.
                            ++matches;
                        }
                    }
                }
                // Fallback for simple values. When no listed name matched a property, the model
                // itself becomes one parameter, but only if the caller listed the type's own name.
                // For example, an int model with names {"Int32"} yields one editable parameter
                // named Int32, while names {"Foo"} leave the row empty. A null names list always
                // ends with an empty row.
                if (matches == 0) {//If no property has been found
                    if (names != null && names.Contains(_type.Name)) {
                        AddParameter(_type, model, _type.Name, true, flags);
                    }
                }
            }
        }
        //Constructor<B2>
        public RowViewModel(
            object model,
            Type type,
            bool overrideType = false,
            DataGridViewModel parent = null,
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField,
            bool orderFromBase = true
            )
            : this(model, parent, flags, orderFromBase) {
            //If _type is not set from this(model, parent, flags...)
            // OR If overrideType has been set to true
            if (_type == null || overrideType) _type = type;
        }
        //Constructor<C2>
        public RowViewModel(
            object model,
            Type type,
            IEnumerable<string> names,
            bool overrideType = false,
            DataGridViewModel parent = null,
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField
            )
            : this(model, names, parent, flags) {
            //If _type is not set from this(model, names, parent, flags) constructor
            // OR If overrideType has been set to true
            if (_type == null || overrideType) _type = type;
        }
        //Constructor<P>
        private RowViewModel(
            IList<Tuple<object, string>> parameters,
            object model,
            DataGridViewModel parent = null)
            : this(model, parent) {
            // Each tuple pairs a value with its name. The parameter's type is the value's runtime
            // type, or object when the value is null, so a null entry is routed through the object
            // delegate. Every parameter is created enabled, and names are used as given, so a
            // repeated name is subject to AddParameter's duplicate check.
            for (int i = 0; i < parameters.Count; ++i) {
                AddParameter(
                    parameters[i].Item1 == null ? typeof(object) : parameters[i].Item1.GetType(),
                    parameters[i].Item1,
                    parameters[i].Item2);
            }
        }
        //Constructor<P2>
        private RowViewModel(
            IList<object> parameters,
            IList<string> names,
            object model,
            DataGridViewModel parent = null)
            : this(model, parent) {
                // A null names list is replaced by an empty one so that every value receives a
                // generated name below.
                if (names == null) {
                    names = new List<string>();
                }
                // Pads names up to the value count with "Parameter " plus the zero-based position.
                // For example, three values with names {"A"} become A, Parameter 1 and Parameter
                // 2. The padding is appended to the list object the caller passed in, and names
                // beyond the value count are never used.
                for (int i = names.Count; i < parameters.Count; ++i) {
                    names.Add("Parameter " + i);
                }
                // As in the tuple constructor, the runtime type of each value picks its delegate,
                // and object is used for a null value.
                for (int i = 0; i < parameters.Count; ++i) {
                    AddParameter(
                        parameters[i] == null ? typeof(object) : parameters[i].GetType(),
                        parameters[i],
                        names[i]);
                }
        }

        /// <summary>
        /// Static <c>ObservableColumnDictionary</c> of all instances of RowViewModel without parent. 
        /// property from H (Display/Model/ClassX.h) line 190 - columns for all rows
        /// </summary>
        public static ObservableColumnDictionary ColumnsStatic {
            /// <summary>
            /// GET static <c>ObservableColumnDictionary</c>. 
            /// </summary>
            get { return _columns; }
            /// <summary>
            /// SET static <c>ObservableColumnDictionary</c> to <c>value</c>.
            /// </summary>
            set { _columns = value; }
        }
        /// <summary>
        /// <c>ObservableColumnDictionary</c> of parent DataGridViewModel of this RowViewModel or <c>ObservableColumnDictionary</c> <c>ColumnsStatic</c>. 
        /// property from H (Display/Model/ClassX.h) line 190 - columns for this row
        /// </summary>
        public ObservableColumnDictionary Columns {
            // Rows inside a grid share their parent's column dictionary. Rows without a parent
            // read the static one, which stays null until ColumnsStatic is assigned or SetColumn
            // first runs.
            get { return _parent != null ? _parent.Columns : _columns; }
        }
        /// <summary>
        /// Static <c>Dictionary</c> of delegates for creating parameters from values and types. 
        /// </summary>
        public static Dictionary<Type, Action<RowViewModel, Type, string, object, bool>> AddMethods {
            // Returns the live shared table, not a copy, so entries added or removed through it
            // affect every row's next AddParameter call. Unlike SetAdd, calling Add on it throws
            // when the type is already registered, which is true for every default type.
            get { return _addParamMethods; }
        }
        /// <summary>
        /// Static <c>Dictionary</c> of delegates for updating model values from parameters and types. 
        /// </summary>
        public static Dictionary<Type, Action<ParameterViewModel, PropertyInfo, object>> ModelMethods {
            // The same live table UpdateModel consults; changes made through it apply to all rows
            // at once.
            get { return _updateModelMethods; }
        }
        /// <summary>
        /// Static <c>Dictionary</c> of delegates for updating parameters from model values and types. 
        /// </summary>
        public static Dictionary<Type, Action<ParameterViewModel, PropertyInfo, object>> RowMethods {
            // The same live table UpdateRow(PropertyInfo) consults; changes made through it apply
            // to all rows at once.
            get { return _updateRowMethods; }
        }
        /// <summary>
        /// <c>Collection</c> of parameters of row. Names of parameters of row correspond with properties of class of row.
        /// </summary>
        public ObservableParameterDictionary Parameters {
            get { return _parameters; }
            set {
                // Only a different instance counts as a change; assigning the same dictionary
                // again raises nothing, even if its contents have changed.
                if (!ReferenceEquals(_parameters, value)) {
                    _parameters = value;
                    OnPropertyChanged("Parameters");
                    // HasParameters, CanExpand and HasContent are computed from the collection, so
                    // their bindings are refreshed together with Parameters.
                    OnPropertyChanged("HasParameters");
                    OnPropertyChanged("CanExpand");
                    OnPropertyChanged("HasContent");
                }
            }
        }
        /// <summary>
        /// Has row any parameters?
        /// </summary>
        public bool HasParameters {
            // True once at least one parameter exists; it reads the field directly.
            get { return _parameters.Count > 0; }
        }
        /// <summary>
        /// Is possible expanding row?
        /// property from H (Display/Model/ClassX.h) line 145
        /// </summary>
        public bool CanExpand {
            // Expansion needs both the flag and at least one parameter. For example, _canExpand
            // true with 0 parameters gives false. AddParameter(ParameterViewModel) re-raises
            // CanExpand because of this dependency.
            get { return _canExpand && HasParameters; }
            set {
                // The setter compares with the stored flag, not with the combined getter result.
                // Setting true on an empty row therefore records the flag and notifies, yet the
                // getter keeps returning false until a parameter arrives.
                if (_canExpand != value) {
                    _canExpand = value;
                    OnPropertyChanged("CanExpand");
                }
            }
        }
        /// <summary>
        /// property HasItems aka has any itemsview/childview?
        /// </summary>
        public virtual bool HasItems {
            // The base row has no child items; derived rows that hold nested content override
            // this.
            get { return false; }
        }
        /// <summary>
        /// property HasContent aka has any parameters in data grid?
        /// </summary>
        public virtual bool HasContent {
            get {
                // By default a row has content exactly when it has parameters; overrides may widen
                // this.
                return HasParameters;
            }
        }
        /// <summary>
        /// <c>ParameterViewModel</c> with specified name: (public parameter ParameterViewModel this[string name] (get).
        /// </summary>
        /// <param name="name">Name of <c>ParameterViewModel</c>.</param>
        /// <returns><c>Parameter</c> with <c>name</c> if exists <c>Parameter</c> with <c>name</c>, else returns <c>null</c>.</returns>
        public ParameterViewModel this[string name] {
            get {
                // Delegates to the parameter dictionary's string indexer. AddParameter treats a
                // null result as meaning the name is new, and SetSortValue uses the same null to
                // clear the sort value.
                return Parameters[name];
            }
        }
        /// <summary>
        /// DataGridViewModel, which contains this row.
        /// </summary>
        public DataGridViewModel Parent {
            get { return _parent; }
            set {
                // Only a different instance is stored, and only Parent is announced. Properties
                // derived from the parent, such as Columns, VisualScale or Height, are not
                // re-raised here.
                if (!ReferenceEquals(_parent, value)) {
                    _parent = value;
                    OnPropertyChanged("Parent");
                }
            }
        }
        public int Index {
            // A linear IndexOf over the parent's items. It yields -1 when the row has no parent or
            // when the parent's list does not contain it.
            get { return _parent != null ? _parent.Items.IndexOf(this) : -1; }
        }
        public Type Type {
            get { return _type; }
        }
        public string TypeName {
            // Null while no model or explicit type has been given; Name and UpdateModel's
            // simple-value branch both depend on this text.
            get { return _type != null ? _type.Name : null; }
        }
        /// <summary>
        /// property Name, but with overriding accessors
        /// </summary>
        public override string Name {
            get {
                // Lazy default: the first read with no name assigns the type name through the
                // setter, so the setter's own handling runs once. If _type is null the name stays
                // null and the check repeats on every read.
                if (_name == null) Name = TypeName;
                return base.Name;
            }
            set {
                base.Name = value;
            }
        }
        /// <summary>
        /// <c>Method</c>, which change display name (name, which will be raise in GUI) of this instance of RowViewModel 
        /// so it has same language as current instance of DataGridViewModel.
        /// </summary>
        public override void ChangeDisplayName() {
            // Translates the stored name with this row's Manager, which is the parent's language
            // when the row sits in a grid. When the converter returns null, the generic
            // parameters-category text is shown instead.
            DisplayName = DisplayNameConverter.GetDisplayName(_name, Manager) ?? Texts.ParametersCategory;
        }
        public override void OnNameChanged() {
            // NameHeight is derived from Name, so every name change re-announces it.
            base.OnNameChanged();
            OnPropertyChanged("NameHeight");
        }
        /// <summary>
        /// Do this, if value of property Enabled has been changed: enables parameters, whose properties can be set.
        /// </summary>
        public override void OnEnabledChanged() {
            // The base handling runs first. Each parameter is then enabled only if the row is
            // enabled and CanSet allows writing its property. For example, when the row is
            // disabled, every parameter is disabled; when it is enabled again, a parameter backed
            // by a get-only property stays disabled.
            base.OnEnabledChanged();
            foreach (ParameterViewModel item in Parameters.Values) {
                item.Enabled = Enabled && CanSet(item.Name);
            }
        }
        /// <summary>
        /// <c>Method</c>, which says, whether property with <c>name</c> of type of model can be set. 
        /// </summary>
        /// <param name="name">Property <c>name</c> of <c>ParameterViewModel</c>.</param>
        protected bool CanSet(string name) {
            // Looks up the parameter's property by name on _type with default lookup (public,
            // instance or static). A missing property or a null _type counts as not settable. A
            // setter of any visibility counts as settable, because SetMethod includes non-public
            // setters.
            if (_type != null) {
                PropertyInfo property = Type.GetProperty(name);
                return property != null ? property.SetMethod != null : false;
            } else {
                return false;
            }
        }
        /// <summary>
        /// Get the right manager for displaying name (i.e., find language).
        /// </summary>
        internal ResourceManager Manager {
            // A row in a grid localizes with the grid's manager; a free-standing row uses the
            // shared manager of the base class.
            get { return Parent != null ? Parent.Manager : CommonControlViewModel.Manager; }
        }
        /// <summary>
        /// property SwitchParametersGroupVisibility aka text of switching visibility of group of parameters of this row
        /// </summary>
        public string SwitchParametersGroupVisibility {
            get {
                // Formats the localized toggle text with the row name. When the name is the same
                // text as Texts.ParametersCategory, Texts.This is used in its place.
                return string.Format(Texts.SwitchParametersGroupVisibility, Name != Texts.ParametersCategory ? Name : Texts.This);
            }
        }
        /// <summary>
        /// Visibility of row.
        /// </summary>
        public override bool Visibility {
            get { return _visibility; }
            set {
                // The virtual SetVisibility runs first, then the notification, then ShowSymbols.
                // ShowSymbols reads _visibility, so it has to run after SetVisibility, and it does
                // nothing when the row has just been hidden.
                if (_visibility != value) {
                    SetVisibility(value);
                    OnPropertyChanged("Visibility");
                    ShowSymbols();
                }
            }
        }
        /// <summary>
        /// <c>Virtual method</c>, which changes visibility of row.
        /// </summary>
        /// <param name="value">New value of visibility of row.</param>
        protected virtual void SetVisibility(bool value) {
            // The base implementation only stores the flag. Overrides can extend what hiding a row
            // does, and Visibility raises its notifications itself after this returns.
            _visibility = value;
        }
        /// <summary>
        /// property from H (Display/Model/ClassX.h) line 120
        /// </summary>
        public bool NameVisibility {
            get { return _nameVisibility; }
            set {
                // Besides the row, each parameter raises its own NameVisibility and NameWidth
                // notifications, so bindings on parameter cells refresh as well.
                if (_nameVisibility != value) {
                    _nameVisibility = value;
                    OnPropertyChanged("NameVisibility");
                    foreach (ParameterViewModel item in Parameters.Values) {
                        item.OnPropertyChanged("NameVisibility");
                        item.OnPropertyChanged("NameWidth");
                    }
                }
            }
        }
        /// <summary>
        /// property NameHeight aka height of row's name, according to its number of lines and scale
        /// </summary>
        public double NameHeight {
            get {
                // The height is computed as lines × 16 + 8, scaled. The name is split only on
                // Environment.NewLine, so "A" + NewLine + "B" counts two lines: (2 × 16 + 8) × 1 =
                // 40, or 60 at scale 1.5. A null name gives 0. Reading Name here may first assign
                // the type name as the default name.
                return Name != null ? (Name.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length * 16 + 8) * VisualScale : 0;
            }
        }
        /// <summary>
        /// property VisualScale aka scale of height
        /// </summary>
		public double VisualScale {
			// Scale multiplier for all sizes; a row outside a grid is drawn at scale 1.
			get { return _parent != null ? _parent.VisualScale : 1; }
        }
        /// <summary>
        /// property Height aka height of parent with zoom, base height is 18px
        /// </summary>
        public double Height {
            // The base height before the row padding. Without a parent it is 18, which makes
            // RowHeight 22.
            get { return _parent != null ? _parent.Height : 18; }
        }
        public double ExpanderHeight {
            // Height of the expander header; 24 when the row has no parent.
            get { return _parent != null ? _parent.ExpanderHeight : 24; }
        }
        public virtual double MaxRowHeight {
            // The getter always reports the parent's limit, or the static default of 300 for a row
            // without a parent.
            get { return _parent != null ? Parent.MaxRowHeight : _maxHeightDefault; }
            set {
                // Announces the change, then pushes the value into each parameter. The row itself
                // stores nothing, so its getter keeps returning the parent's value or the static
                // default.
                OnPropertyChanged("MaxRowHeight");
                foreach (ParameterViewModel item in _parameters.Values) {
                    item.MaxRowHeight = value;
                }
            }
        }
        /// <summary>
        /// property MaxHeightDefault aka max height of instance RowViewModel without parent, default value is 300
        /// </summary>
        public double MaxHeightDefault {
            get { return _maxHeightDefault; }
            set {
                // Writes the static field, so the new default applies to every row without a
                // parent, not just this one.
                _maxHeightDefault = value;
            }
        }
        /// <summary>
        /// property RowHeight aka height of row, add 4px to Height (when zoom 100%, height is 22px)
        /// </summary>
        public double RowHeight {
            // Adds 4 units of padding to Height: 18 + 4 = 22 without a parent, and the parent's
            // height + 4 inside a grid.
            get { return Height + 4; }
        }
		public double FontSize {
			// The parent's font size, or 12 for a row without a parent.
			get { return _parent != null ? Parent.FontSize : 12; }
        }
        /// <summary>
        /// property from H (Display/Model/ClassX.h) line 125
        /// </summary>
        public bool CodeVisibility {
            get { return _codeVisibility; }
            set {
                // Same pattern as NameVisibility: the row notifies, then every parameter raises
                // CodeVisibility and CodeWidth so the code cells refresh.
                if (_codeVisibility != value) {
                    _codeVisibility = value;
                    OnPropertyChanged("CodeVisibility");
                    foreach (ParameterViewModel item in Parameters.Values) {
                        item.OnPropertyChanged("CodeVisibility");
                        item.OnPropertyChanged("CodeWidth");
                    }
                }
            }
        }
        /// <summary>
        /// property from H (Display/Model/ClassX.h) line 155
        /// </summary>
        public bool AreParametersExpanded {
            get { return _areParametersExpanded; }
            set {
                // A plain flag with change notification; its starting value comes from
                // AreParametersExpandedStatic at construction.
                if (_areParametersExpanded != value) {
                    _areParametersExpanded = value;
                    OnPropertyChanged("AreParametersExpanded");
                }
            }
        }
        public object Model {
            get { return _model; }
            protected set {
                // Only subclasses and SetModel<T> can replace the model, and no change
                // notification is raised here.
                _model = value;
                // _type follows only non-null models. Setting null keeps the previous type, so
                // TypeName, CanSet and the property lookups in UpdateModel keep describing the old
                // model.
                if (_model != null) {
                    _type = _model.GetType();
                }
            }
        }
        public virtual bool ToSerialize {
            // Base rows are always serialized; derived rows can opt out by overriding this.
            get { return true; }
        }
        //New properties
        /// <summary>
        /// property NameWidth aka width of row's name, 0 if name is invisible
        /// </summary>
        public double NameWidth {
            // For example, 160 × 1.5 = 240 at scale 1.5, and 0 whenever the name column is hidden.
            get { return NameVisibility ? _nameWidthBase * VisualScale : 0; }
        }
        public double NameWidthBase {
            get { return _nameWidthBase; }
            // Stored without notification; bindings see the new width only when NameWidth is
            // re-raised.
            set { _nameWidthBase = value; }
        }
        /// <summary>
        /// property CodeWidth aka width of row's code, 0 if code is invisible
        /// </summary>
        public double CodeWidth {
            // For example, 40 × 1.5 = 60 at scale 1.5, and 0 whenever the code column is hidden.
            get { return CodeVisibility ? _codeWidthBase * VisualScale : 0; }
        }
        public double CodeWidthBase {
            get { return _codeWidthBase; }
            // Stored without notification, like NameWidthBase.
            set { _codeWidthBase = value; }
        }

        //Methods

        /// <summary>
        /// SendPropertyChanged(string): OnPropertyChanged parameter in row with name, or all parameters if there is no such parameter. 
        /// Do not update row - Model has been changed and Parameters will be updated manually - or: call SendPropertyChanged with updateRow = false.
        /// Do update row - row is needed to updated.
        /// </summary>
        /// <param name="name">Name of property (i.e. name of parameter), which will be updated.</param>
        /// <param name="updateRow">Should be row updated? Default update row: true.</param>
        /// <param name="flags"> Flags for Row.Model object. If Row.Model is null, flags are omitted.</param>
        public void SendPropertyChanged(string name, bool updateRow = true, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField) {
            // Model values are copied into the parameters first, so the notifications below carry
            // the fresh values. Pass updateRow false when the parameters already hold the right
            // values.
            if (updateRow) {
                UpdateRow(name, flags);
            }
            // A null or unknown name falls back to notifying every parameter. For example, name
            // "Missing" refreshes nothing from the model, because UpdateRow finds no property, and
            // then notifies all parameters. A null or blank name has already refreshed every
            // parameter in UpdateRow.
            if (name != null && _parameters.ContainsKey(name)) {
                _parameters[name].SendPropertyChanged();
            } else {
                UpdateAllParams();
            }
        }
        /// <summary>
        /// SendPropertyChanged(IEnumerable<string>): OnPropertyChanged all parameters in row, which has name from IEnumerable<string> names. 
        /// Do not update row - Model has been changed and Parameters will be updated manually - or: call SendPropertyChanged with updateRow = false.
        /// Do update row - row is needed to updated.
        /// </summary>
        /// <param name="names">Names of properties (i.e. names of parameters), which will be updated.</param>
        /// <param name="updateRow">Should be row updated? Default update row: true.</param>
        /// <param name="flags"> Flags for Row.Model object. If Row.Model is null, flags are omitted.</param>
        public void SendPropertyChanged(IEnumerable<string> names = null, bool updateRow = true, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField) {
            // With a list, each non-null name is refreshed and notified on its own. Unlike the
            // single-name overload, names without a parameter are simply skipped rather than
            // triggering a notify-all.
            if (names != null) {
                foreach (string name in names) {
                    if (name != null) {
                        if (updateRow) {
                            UpdateRow(name, flags);
                        }
                        if (_parameters.ContainsKey(name)) {
                            _parameters[name].SendPropertyChanged();
                        }
                    }
                }
            } else {
                // A null list means the whole row: every model property with a parameter is
                // refreshed in base-first order, then every parameter is notified.
                if (updateRow) {
                    UpdateRow(flags);
                }
                UpdateAllParams();
            }
        }
        /// <summary>
        /// UpdateAllParams(): OnPropertyChanged parameters. Model is updated and Parameters needs to be updated.
        /// </summary>
        public void UpdateAllParams() {
            // Raises notifications only. Nothing is read from the model, so call UpdateRow first
            // if the parameter values themselves are stale.
            foreach (ParameterViewModel item in _parameters.Values) {
                item.SendPropertyChanged();
            }
        }
        /// <summary>
        /// AddParameter(Type, object, string, bool, BindingFlags): Add parameter to row.
        /// property from H (Display/Model/ClassX.h) line 275
        /// </summary>
        /// <param name="type">Type of parameter. If null, then type is type of param variable.</param>
        /// <param name="param">Value of parameter.</param>
        /// <param name="name">Name of parameter.</param>
        /// <param name="enabled">Is the parameter editable? Default: true.</param>
        /// <param name="flags">Flags for Row.Model object. If Row.Model is null, flags are omitted.</param>
        protected void AddParameter(Type type, object param, string name, bool enabled = true, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField) {
            // A null value with a null type cannot be classified, so nothing is added. A null
            // value with a known type, such as an unset string property, still gets a parameter.
            if (param != null || type != null) {
                // A name already present in Parameters is ignored, keeping the first parameter
                // registered under that name.
                if (_parameters[name] == null) {
                    // The declared type wins over the runtime type. For example, a property
                    // declared as object that holds an int is registered as object and uses the
                    // object delegate. The constructors that take plain value lists pass runtime
                    // types instead.
                    type = type ?? param.GetType();
                    // The type is recorded before the delegate runs. This recorded Type is the key
                    // UpdateModel and UpdateRow later use, so one key selects the add,
                    // model-writer and row-refresh delegates consistently.
                    _columnTypes.Add(name, type);
                    // Lookup is by exact Type: a derived class or a concrete generic type reaches
                    // a delegate only if it is registered itself. Anything unregistered goes
                    // straight to AddParamObject, whether or not the object entry is still in the
                    // table.
                    if (_addParamMethods.ContainsKey(type)) {
                        _addParamMethods[type](this, type, name, param, enabled);
                    } else {
                        AddParamMethods.AddParamObject(this, type, name, param, enabled);
                    }
                }
            }
        }
        /// <summary>
        /// UpdateModel(ParameterViewModel, bool, BindingFlags): Change value in Row.Model from value in parameter parameter.
        /// </summary>
        /// <param name="parameter">Parameter, what changed.</param>
        /// <param name="updateName">Update name of parameter.</param>
        /// <param name="flags">Flags for Row.Model object. If Row.Model is null, flags are omitted.</param>
        public void UpdateModel(ParameterViewModel parameter, bool updateName, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField) {
            // Inactive parameters are ignored. UpdateRow marks a parameter inactive while it
            // copies model values into it, so any write-back that refresh triggers returns here
            // without touching the model. A row without a model has nothing to write.
            if (parameter.Active && _model != null) {
                // Uses GetProperties() with default flags (public, instance or static), not the
                // flags argument. When several properties share the parameter's name, the last one
                // returned is used.
                PropertyInfo property = _type.GetProperties().LastOrDefault(item => item.Name == parameter.Name);
                // Only a property with a setter is written; any other case falls through to the
                // simple-value branch.
                if (property != null && property.SetMethod != null) {
                    // Uses the same recorded column type that chose the creation delegate, so the
                    // writer matches the parameter's shape. Types without a writer use
                    // UpdateModelObject.
                    Type type = _columnTypes[parameter.Name];
                    if (_updateModelMethods.ContainsKey(type)) {
                        _updateModelMethods[type].Invoke(parameter, property, _model);
                    } else {
                        UpdateModelMethods.UpdateModelObject(parameter, property, _model);
                    }
                    // The grid is told about the change only after the model has been written,
                    // passing this row, the property name, updateName and flags.
                    if (Parent != null) {
                        Parent.AllUpdates(this, parameter.Name, updateName, flags);
                    }
                } else if (TypeName == parameter.Name) {
                    // SetModel is protected and generic, so it is found with NonPublic | Instance
                    // and closed over the current model's runtime type. Int32 in the example above
                    // yields SetModel<int>.
                    MethodInfo changeModel = typeof(RowViewModel).GetMethod("SetModel", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
                    changeModel.MakeGenericMethod(_model.GetType()).Invoke(this, new object[] { parameter });
                }
                // Runs after either branch, and also when neither applies, as long as the
                // parameter was active and a model exists.
                parameter.NotifyAnyChange();
            }
        }
        /// <summary>
        /// SetModel(ParameterViewModel): Change Row.model object with type T with value in ParameterViewModel.
        /// </summary>
        /// <typeparam name="T">Type of value that needs to be used to create Model object.</typeparam>
        /// <param name="parameter">ParameterViewModel with value for creating new instance of Model object.</param>
        protected void SetModel<T>(ParameterViewModel parameter) {
            // The model is replaced only when the parameter is a ParameterViewModelTemplate for
            // exactly T; any other parameter kind leaves the model unchanged. Assigning through
            // Model also updates _type to the new value's runtime type.
            if (parameter is ParameterViewModelTemplate<T>) {
                Model = ((ParameterViewModelTemplate<T>)parameter).Value;
            }
        }
        /// <summary>
        /// UpdateRow(PropertyInfo): Update parameter from PropertyInfo relevant method.
        /// </summary>
        /// <param name="property">Property, which is assigned to ParameterViewModel, which with Name as name of property is updated.</param>
        public void UpdateRow(PropertyInfo property) {
            // A null property (no match found by the caller) is a no-op, and so is a property
            // without a parameter or without a getter.
            if (property != null) {
                ParameterViewModel parameter = _parameters[property.Name];
                if (parameter != null && property.GetMethod != null) {
                    // Marking the parameter inactive makes UpdateModel ignore any write-back
                    // caused by this refresh. It is set active again once the delegate has copied
                    // the model value.
                    parameter.Active = false;
                    Type type = _columnTypes[parameter.Name];
                    if (_updateRowMethods.ContainsKey(type)) {
                        // The refresh delegate is chosen by the recorded column type and receives
                        // the parameter, the property and the model. Types without one use
                        // UpdateRowObject.
                        _updateRowMethods[type].Invoke(parameter, property, _model);
                    } else {
                        UpdateRowMethods.UpdateRowObject(parameter, property, _model);
                    }
                    parameter.Active = true;
                }
            }
        }
        /// <summary>
        /// UpdateRow(BindingFlags, bool): Update row parameters, which is assigned to existing property in Row.Model.
        /// </summary>
        /// <param name="flags">Flags for Row.Model object. If Row.Model is null, flags are omitted.</param>
        /// <param name="orderFromBase">Should be order taken from base to derived class? Or vice versa? If Row.Model is null, orderFromBase is omitted.</param>
        public void UpdateRow(BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField, bool orderFromBase = true) {
            // Refreshes every property under flags in inheritance order. Properties without a
            // parameter are skipped by the PropertyInfo overload, and a row without a model does
            // nothing.
            if (_model != null) {
                PropertyInfo[] properties = GetOrderedProperties(_type, flags, orderFromBase);
                foreach (PropertyInfo property in properties) {
                    UpdateRow(property);
                }
            }
        }
        /// <summary>
        /// UpdateRow(IEnumerable<string>, BindingFlags): Update row parameters, which is assigned to existing property in Row.Model.
        /// </summary>
        /// <param name="names">Name of properties, whose values in columns will be changed.</param>
        /// <param name="flags">Flags for Row.Model object. If Row.Model is null, flags are omitted.</param>
        public void UpdateRow(IEnumerable<string> names, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField) {
            // Each name is resolved on its own; null entries and unknown names reach the string
            // overload, where blank names trigger a full refresh.
            if (names != null) {
                foreach (string name in names) {
                    UpdateRow(name, flags);
                }
            } else {
                // A null list means refresh the whole row, in base-first order.
                UpdateRow(flags, true);
            }
        }
        /// <summary>
        /// UpdateRow(string, BindingFlags): Update row parameter, which is assigned to property with name in Row.Model, or all parameters if name is empty.
        /// </summary>
        /// <param name="name">Name of property, whose value in column will be changed.</param>
        /// <param name="flags">Flags for Row.Model object. If Row.Model is null, flags are omitted.</param>
        public void UpdateRow(string name, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField) {
            // A null, empty or whitespace name refreshes every parameter instead of one.
            if (string.IsNullOrWhiteSpace(name)) {
                UpdateRow(flags, true);
            } else {
                if (_model != null) {
                    // Uses the flags argument and takes the last property with that name. A
                    // missing property yields null, which the PropertyInfo overload ignores.
                    PropertyInfo property = _type.GetProperties(flags).LastOrDefault(item => item.Name == name);
                    UpdateRow(property);
                }
            }
        }
        /// <summary>
        /// SetSortValue(string): Set sort value from list of existing parameters and according to object in parameter with key name.
        /// </summary>
        /// <param name="name">Name of parameter in Parameters, which value is used to sort [sorting action is outside file].</param>
        public virtual void SetSortValue(string name) {
            // An unknown name clears the sort value to null instead of failing, using the
            // indexer's null result.
            ParameterViewModel parameter = this[name];
            _sortValue = parameter != null ? parameter.SortValue : null;
            // Always notifies, even when the value is unchanged, unlike the SortValue setter.
            OnPropertyChanged("SortValue");
        }
        /// <summary>
        /// VisualScaleChanged(): Notify property changed after adjusting VisualScale
        /// </summary>
        public virtual void VisualScaleChanged() {
            // Re-announces every row value derived from VisualScale, then lets each parameter
            // rescale its own cells. Call it after the parent's scale changes.
            OnPropertyChanged("VisualScale");
            OnPropertyChanged("Height");
            OnPropertyChanged("RowHeight");
            OnPropertyChanged("NameHeight");
            OnPropertyChanged("FontSize");
            foreach (ParameterViewModel item in Parameters.Values) {
                item.VisualScaleChanged();
            }
        }
        /// <summary>
        /// SortValue aka value for sorting
        /// </summary>
        public object SortValue {
            get { return _sortValue; }
            internal set {
                // Object != compares references, so a boxed value counts as new even when it holds
                // the same number. For example, assigning a fresh boxed 5 over a stored boxed 5
                // still raises SortValue.
                if (_sortValue != value) {
                    _sortValue = value;
                    OnPropertyChanged("SortValue");
                }
            }
        }
        /// <summary>
        /// ShowSymbols(): Notify property changed for parameters to show symbols and symbol text
        /// </summary>
        public void ShowSymbols() {
            // Symbols are refreshed only for a visible row; hidden rows skip the work until
            // Visibility turns true and calls this again.
            if (_visibility) {
                foreach (ParameterViewModel parameter in Parameters.Values) {
                    parameter.OnPropertyChanged("Symbol");
                    parameter.OnPropertyChanged("SymbolText");
                }
            }
        }
        /// <summary>
        /// AddParameter(ParameterViewModel): Add parameter to dictionary
        /// </summary>
        public void AddParameter(ParameterViewModel parameter) {
            // Goes through the Parameters property, then re-announces the three properties
            // computed from the parameter count, so an expander can appear as soon as the first
            // parameter arrives.
            Parameters.Add(parameter);
            OnPropertyChanged("HasParameters");
            OnPropertyChanged("CanExpand");
            OnPropertyChanged("HasContent");
        }
        /// <summary>
        /// GetDisplayName(string): Get DisplayName of column
        /// </summary>
        /// <param name="name">Name of column (used as key for column dictionary)</param>
        /// <returns>DisplayName of column</returns>
        public string GetDisplayName(string name) {
            // Inside a grid the parent resolves the name. Otherwise the static columns are
            // searched, and null comes back when there is no static dictionary or no column with
            // that name.
            if (_parent != null) {
                return _parent.GetDisplayName(name);
            } else if (_columns != null) {
                // A linear search over the columns comparing Name exactly, which is
                // case-sensitive.
                ColumnViewModel column = _columns.FirstOrDefault(item => item.Name == name);
                if (column != null) {
                    return column.DisplayName;
                }
            }
            return null;
        }
        /// <summary>
        /// GetSymbol(string): Get Symbol of column
        /// </summary>
        /// <param name="name">Name of column (used as key for column dictionary)</param>
        /// <returns>Symbol of column</returns>
        public string GetSymbol(string name) {
            // Same resolution order as GetDisplayName: parent first, then the static columns, else
            // null.
            if (_parent != null) {
                return _parent.GetSymbol(name);
            } else if (_columns != null) {
                ColumnViewModel column = _columns.FirstOrDefault(item => item.Name == name);
                if (column != null) {
                    return column.Symbol;
                }
            }
            return null;
        }
        /// <summary>
        /// GetDescription(string): Get Description of column
        /// </summary>
        /// <param name="name">Name of column (used as key for column dictionary)</param>
        /// <returns>Description of column</returns>
        public string GetDescription(string name) {
            // Same resolution order as GetDisplayName: parent first, then the static columns, else
            // null.
            if (_parent != null) {
                return _parent.GetDescription(name);
            } else if (_columns != null) {
                ColumnViewModel column = _columns.FirstOrDefault(item => item.Name == name);
                if (column != null) {
                    return column.Description;
                }
            }
            return null;
        }
        /// <summary>
        /// AddDefaultMethods(): Add default delegates for row
        /// </summary>
        protected static void AddDefaultMethods() {
            // Keys are matched by exact Type, never by assignability, so each concrete type that
            // needs its own creator is listed separately. Several keys share one delegate.
            _addParamMethods.Add(typeof(bool), AddParamMethods.AddParamBool);
            _addParamMethods.Add(typeof(bool?), AddParamMethods.AddParamBoolNull);
            _addParamMethods.Add(typeof(Enum), AddParamMethods.AddParamEnum);
            _addParamMethods.Add(typeof(int), AddParamMethods.AddParamInt);
            _addParamMethods.Add(typeof(uint), AddParamMethods.AddParamUInt);
            _addParamMethods.Add(typeof(float), AddParamMethods.AddParamFloat);
            _addParamMethods.Add(typeof(double), AddParamMethods.AddParamDouble);
            _addParamMethods.Add(typeof(DateTime), AddParamMethods.AddParamDateTime);
            _addParamMethods.Add(typeof(System.Drawing.Color), AddParamMethods.AddParamColor);
            _addParamMethods.Add(typeof(string), AddParamMethods.AddParamString);
            _addParamMethods.Add(typeof(double?), AddParamMethods.AddParamDoubleNull);
            _addParamMethods.Add(typeof(System.IO.FileInfo), AddParamMethods.AddParamFileInfo);
            _addParamMethods.Add(typeof(System.IO.DirectoryInfo), AddParamMethods.AddParamDirectoryInfo);
            _addParamMethods.Add(typeof(ImageSource), AddParamMethods.AddParamImage);
            // Three-element tuples of one numeric or DateTime type, and the two- to five-element
            // unit, type and range shapes, each get their own creator. The same shapes follow
            // later as SerializableTuple keys.
            _addParamMethods.Add(typeof(Tuple<int, int, int>), AddParamMethods.AddParamTupleInt);
            _addParamMethods.Add(typeof(Tuple<uint, uint, uint>), AddParamMethods.AddParamTupleUInt);
            _addParamMethods.Add(typeof(Tuple<float, float, float>), AddParamMethods.AddParamTupleFloat);
            _addParamMethods.Add(typeof(Tuple<double, double, double>), AddParamMethods.AddParamTupleDouble);
            _addParamMethods.Add(typeof(Tuple<DateTime, DateTime, DateTime>), AddParamMethods.AddParamTupleDateTime);
            _addParamMethods.Add(typeof(Tuple<string, double>), AddParamMethods.AddParamTupleUnitValue);
            _addParamMethods.Add(typeof(Tuple<double, string>), AddParamMethods.AddParamTupleValueInnerUnit);
            _addParamMethods.Add(typeof(Tuple<string, double, double, double>), AddParamMethods.AddParamTupleUnitValueRange);
            _addParamMethods.Add(typeof(Tuple<double, double, double, string>), AddParamMethods.AddParamTupleValueInnerRangeInnerUnit);
            _addParamMethods.Add(typeof(Tuple<Tuple<string, double>, IEnumerable<string>>), AddParamMethods.AddParamTupleUnitValueVariants);
            _addParamMethods.Add(typeof(Tuple<Tuple<string, double>, IEnumerable<string>, double, double>), AddParamMethods.AddParamTupleUnitValueVariantsRange);
            _addParamMethods.Add(typeof(Tuple<Tuple<double, string>, IEnumerable<string>>), AddParamMethods.AddParamTupleValueInnerUnitVariants);
            _addParamMethods.Add(typeof(Tuple<Tuple<double, string>, IEnumerable<string>, double, double>), AddParamMethods.AddParamTupleValueInnerUnitVariantsRange);
            _addParamMethods.Add(typeof(Tuple<int, double>), AddParamMethods.AddParamTupleTypeValue);
            _addParamMethods.Add(typeof(Tuple<double, int>), AddParamMethods.AddParamTupleValueInnerType);
            _addParamMethods.Add(typeof(Tuple<int, double, double, double>), AddParamMethods.AddParamTupleTypeValueRange);
            _addParamMethods.Add(typeof(Tuple<double, double, double, int>), AddParamMethods.AddParamTupleValueInnerRangeInnerType);
            _addParamMethods.Add(typeof(Tuple<Tuple<int, double>, IEnumerable<string>>), AddParamMethods.AddParamTupleTypeValueVariants);
            _addParamMethods.Add(typeof(Tuple<Tuple<int, double>, IEnumerable<string>, double, double>), AddParamMethods.AddParamTupleTypeValueVariantsRange);
            _addParamMethods.Add(typeof(Tuple<Tuple<double, int>, IEnumerable<string>>), AddParamMethods.AddParamTupleValueInnerTypeVariants);
            _addParamMethods.Add(typeof(Tuple<Tuple<double, int>, IEnumerable<string>, double, double>), AddParamMethods.AddParamTupleValueInnerTypeVariantsRange);
            _addParamMethods.Add(typeof(Tuple<int, string, double>), AddParamMethods.AddParamTupleTypeUnitValue);
            _addParamMethods.Add(typeof(Tuple<double, int, string>), AddParamMethods.AddParamTupleValueInnerTypeUnit);
            _addParamMethods.Add(typeof(Tuple<int, string, double, double, double>), AddParamMethods.AddParamTupleTypeUnitValueRange);
            _addParamMethods.Add(typeof(Tuple<double, double, double, int, string>), AddParamMethods.AddParamTupleValueInnerRangeInnerTypeUnit);
            _addParamMethods.Add(typeof(Tuple<Tuple<int, string, double>, IEnumerable<string>>), AddParamMethods.AddParamTupleTypeUnitValueVariants);
            _addParamMethods.Add(typeof(Tuple<Tuple<int, string, double>, IEnumerable<string>, double, double>), AddParamMethods.AddParamTupleTypeUnitValueVariantsRange);
            _addParamMethods.Add(typeof(Tuple<Tuple<double, int, string>, IEnumerable<string>>), AddParamMethods.AddParamTupleValueInnerTypeUnitVariants);
            _addParamMethods.Add(typeof(Tuple<Tuple<double, int, string>, IEnumerable<string>, double, double>), AddParamMethods.AddParamTupleValueInnerTypeUnitVariantsRange);
            _addParamMethods.Add(typeof(Tuple<System.IO.FileSystemInfo, IEnumerable<System.IO.FileSystemInfo>>), AddParamMethods.AddParamTupleVariantsFileSystemInfo);
            _addParamMethods.Add(typeof(Tuple<int, IEnumerable<int>>), AddParamMethods.AddParamTupleVariantsInt);
            _addParamMethods.Add(typeof(Tuple<string, IEnumerable<string>>), AddParamMethods.AddParamTupleVariantsString);
            _addParamMethods.Add(typeof(Tuple<object, IEnumerable<object>>), AddParamMethods.AddParamTupleVariantsObject);
            _addParamMethods.Add(typeof(Tuple<string, string[]>), AddParamMethods.AddParamTupleSwitchableVariantsString);
            _addParamMethods.Add(typeof(Tuple<object, object[]>), AddParamMethods.AddParamTupleSwitchableVariantsObject);
            _addParamMethods.Add(typeof(Tuple<IEnumerable, Type>), AddParamMethods.AddParamTupleObjectTypedCollection);
            // SerializableTuple keys mirror the Tuple keys above one for one, each with its own
            // serializable creator.
            _addParamMethods.Add(typeof(SerializableTuple<int, int, int>), AddParamMethods.AddParamSerializableTupleInt);
            _addParamMethods.Add(typeof(SerializableTuple<uint, uint, uint>), AddParamMethods.AddParamSerializableTupleUInt);
            _addParamMethods.Add(typeof(SerializableTuple<float, float, float>), AddParamMethods.AddParamSerializableTupleFloat);
            _addParamMethods.Add(typeof(SerializableTuple<double, double, double>), AddParamMethods.AddParamSerializableTupleDouble);
            _addParamMethods.Add(typeof(SerializableTuple<DateTime, DateTime, DateTime>), AddParamMethods.AddParamSerializableTupleDateTime);
            _addParamMethods.Add(typeof(SerializableTuple<string, double>), AddParamMethods.AddParamSerializableTupleUnitValue);
            _addParamMethods.Add(typeof(SerializableTuple<double, string>), AddParamMethods.AddParamSerializableTupleValueInnerUnit);
            _addParamMethods.Add(typeof(SerializableTuple<string, double, double, double>), AddParamMethods.AddParamSerializableTupleUnitValueRange);
            _addParamMethods.Add(typeof(SerializableTuple<double, double, double, string>), AddParamMethods.AddParamSerializableTupleValueInnerRangeInnerUnit);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>>), AddParamMethods.AddParamSerializableTupleUnitValueVariants);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double>), AddParamMethods.AddParamSerializableTupleUnitValueVariantsRange);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>>), AddParamMethods.AddParamSerializableTupleValueInnerUnitVariants);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>, double, double>), AddParamMethods.AddParamSerializableTupleValueInnerUnitVariantsRange);
            _addParamMethods.Add(typeof(SerializableTuple<int, double>), AddParamMethods.AddParamSerializableTupleTypeValue);
            _addParamMethods.Add(typeof(SerializableTuple<double, int>), AddParamMethods.AddParamSerializableTupleValueInnerType);
            _addParamMethods.Add(typeof(SerializableTuple<int, double, double, double>), AddParamMethods.AddParamSerializableTupleTypeValueRange);
            _addParamMethods.Add(typeof(SerializableTuple<double, double, double, int>), AddParamMethods.AddParamSerializableTupleValueInnerRangeInnerType);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>>), AddParamMethods.AddParamSerializableTupleTypeValueVariants);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double>), AddParamMethods.AddParamSerializableTupleTypeValueVariantsRange);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>>), AddParamMethods.AddParamSerializableTupleValueInnerTypeVariants);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>, double, double>), AddParamMethods.AddParamSerializableTupleValueInnerTypeVariantsRange);
            _addParamMethods.Add(typeof(SerializableTuple<int, string, double>), AddParamMethods.AddParamSerializableTupleTypeUnitValue);
            _addParamMethods.Add(typeof(SerializableTuple<double, int, string>), AddParamMethods.AddParamSerializableTupleValueInnerTypeUnit);
            _addParamMethods.Add(typeof(SerializableTuple<int, string, double, double, double>), AddParamMethods.AddParamSerializableTupleTypeUnitValueRange);
            _addParamMethods.Add(typeof(SerializableTuple<double, double, double, int, string>), AddParamMethods.AddParamSerializableTupleValueInnerRangeInnerTypeUnit);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>>), AddParamMethods.AddParamSerializableTupleTypeUnitValueVariants);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>, double, double>), AddParamMethods.AddParamSerializableTupleTypeUnitValueVariantsRange);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>>), AddParamMethods.AddParamSerializableTupleValueInnerTypeUnitVariants);
            _addParamMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>, double, double>), AddParamMethods.AddParamSerializableTupleValueInnerTypeUnitVariantsRange);
            _addParamMethods.Add(typeof(SerializableTuple<System.IO.FileSystemInfo, IEnumerable<System.IO.FileSystemInfo>>), AddParamMethods.AddParamSerializableTupleVariantsFileSystemInfo);
            _addParamMethods.Add(typeof(SerializableTuple<int, IEnumerable<int>>), AddParamMethods.AddParamSerializableTupleVariantsInt);
            _addParamMethods.Add(typeof(SerializableTuple<string, IEnumerable<string>>), AddParamMethods.AddParamSerializableTupleVariantsString);
            _addParamMethods.Add(typeof(SerializableTuple<object, IEnumerable<object>>), AddParamMethods.AddParamSerializableTupleVariantsObject);
            _addParamMethods.Add(typeof(SerializableTuple<string, string[]>), AddParamMethods.AddParamSerializableTupleSwitchableVariantsString);
            _addParamMethods.Add(typeof(SerializableTuple<object, object[]>), AddParamMethods.AddParamSerializableTupleSwitchableVariantsObject);
            _addParamMethods.Add(typeof(SerializableTuple<IEnumerable, Type>), AddParamMethods.AddParamSerializableTupleObjectTypedCollection);
            // Named value-range and unit classes get dedicated creators; the model-writer and
            // row-refresh tables below map several of them onto shared delegates.
            _addParamMethods.Add(typeof(ValueRangeInt), AddParamMethods.AddParamValueRangeInt);
            _addParamMethods.Add(typeof(ValueRangeUInt), AddParamMethods.AddParamValueRangeUInt);
            _addParamMethods.Add(typeof(ValueRangeFloat), AddParamMethods.AddParamValueRangeFloat);
            _addParamMethods.Add(typeof(ValueRangeDouble), AddParamMethods.AddParamValueRangeDouble);
            _addParamMethods.Add(typeof(ValueRangeDateTime), AddParamMethods.AddParamValueRangeDateTime);
            _addParamMethods.Add(typeof(ValueRangeDoubleNull), AddParamMethods.AddParamValueRangeDoubleNull);
            _addParamMethods.Add(typeof(UnitValue), AddParamMethods.AddParamUnitValue);
            _addParamMethods.Add(typeof(UnitValueRange), AddParamMethods.AddParamUnitValueRange);
            _addParamMethods.Add(typeof(BaseValueUnit), AddParamMethods.AddParamBaseValueUnit);
            _addParamMethods.Add(typeof(BaseValueRangeUnit), AddParamMethods.AddParamBaseValueRangeUnit);
            _addParamMethods.Add(typeof(UnitValueVariants), AddParamMethods.AddParamUnitValueVariants);
            _addParamMethods.Add(typeof(UnitValueVariantsRange), AddParamMethods.AddParamUnitValueVariantsRange);
            _addParamMethods.Add(typeof(BaseValueUnitVariants), AddParamMethods.AddParamBaseValueUnitVariants);
            _addParamMethods.Add(typeof(BaseValueUnitVariantsRange), AddParamMethods.AddParamBaseValueUnitVariantsRange);
            _addParamMethods.Add(typeof(TypeValue), AddParamMethods.AddParamTypeValue);
            _addParamMethods.Add(typeof(TypeValueRange), AddParamMethods.AddParamTypeValueRange);
            _addParamMethods.Add(typeof(BaseValueType), AddParamMethods.AddParamBaseValueType);
            _addParamMethods.Add(typeof(BaseValueRangeType), AddParamMethods.AddParamBaseValueRangeType);
            // The named type-value variants classes reuse the creators of their SerializableTuple
            // shapes, for example TypeValueVariants uses
            // AddParamSerializableTupleTypeValueVariants.
            _addParamMethods.Add(typeof(TypeValueVariants), AddParamMethods.AddParamSerializableTupleTypeValueVariants);
            _addParamMethods.Add(typeof(TypeValueVariantsRange), AddParamMethods.AddParamSerializableTupleTypeValueVariantsRange);
            _addParamMethods.Add(typeof(BaseValueTypeVariants), AddParamMethods.AddParamSerializableTupleValueInnerTypeVariants);
            _addParamMethods.Add(typeof(BaseValueTypeVariantsRange), AddParamMethods.AddParamSerializableTupleValueInnerTypeVariantsRange);
            _addParamMethods.Add(typeof(TypeUnitValue), AddParamMethods.AddParamTypeUnitValue);
            _addParamMethods.Add(typeof(TypeUnitValueRange), AddParamMethods.AddParamTypeUnitValueRange);
            _addParamMethods.Add(typeof(BaseValueTypeUnit), AddParamMethods.AddParamBaseValueTypeUnit);
            _addParamMethods.Add(typeof(BaseValueRangeTypeUnit), AddParamMethods.AddParamBaseValueRangeTypeUnit);
            _addParamMethods.Add(typeof(TypeUnitValueVariants), AddParamMethods.AddParamSerializableTupleTypeUnitValueVariants);
            _addParamMethods.Add(typeof(TypeUnitValueVariantsRange), AddParamMethods.AddParamSerializableTupleTypeUnitValueVariantsRange);
            _addParamMethods.Add(typeof(BaseValueTypeUnitVariants), AddParamMethods.AddParamSerializableTupleValueInnerTypeUnitVariants);
            _addParamMethods.Add(typeof(BaseValueTypeUnitVariantsRange), AddParamMethods.AddParamSerializableTupleValueInnerTypeUnitVariantsRange);
            _addParamMethods.Add(typeof(ValueVariants<System.IO.FileSystemInfo>), AddParamMethods.AddParamValueVariantsFileSystemInfo);
            _addParamMethods.Add(typeof(ValueVariants<int>), AddParamMethods.AddParamValueVariantsInt);
            _addParamMethods.Add(typeof(ValueVariants<string>), AddParamMethods.AddParamValueVariantsString);
            _addParamMethods.Add(typeof(ValueVariants<object>), AddParamMethods.AddParamValueVariantsObject);
            // The named variants classes and the closed ValueVariants<T> generics are separate
            // Type objects, so both are registered, pointing at the same creator.
            _addParamMethods.Add(typeof(ValueVariantsFileSystemInfo), AddParamMethods.AddParamValueVariantsFileSystemInfo);
            _addParamMethods.Add(typeof(ValueVariantsInt), AddParamMethods.AddParamValueVariantsInt);
            _addParamMethods.Add(typeof(ValueVariantsString), AddParamMethods.AddParamValueVariantsString);
            _addParamMethods.Add(typeof(ValueVariantsObject), AddParamMethods.AddParamValueVariantsObject);
            _addParamMethods.Add(typeof(ValueSwitchableVariants<string>), AddParamMethods.AddParamValueSwitchableVariantsString);
            _addParamMethods.Add(typeof(ValueSwitchableVariants<object>), AddParamMethods.AddParamValueSwitchableVariantsObject);
            _addParamMethods.Add(typeof(ValueSwitchableVariantsString), AddParamMethods.AddParamValueSwitchableVariantsString);
            _addParamMethods.Add(typeof(ValueSwitchableVariantsObject), AddParamMethods.AddParamValueSwitchableVariantsObject);
            // A property declared as IEnumerable lands here. A List<int> property does not,
            // because lookup is exact; it takes the object fallback unless registered itself.
            _addParamMethods.Add(typeof(CollectionType), AddParamMethods.AddParamTypedCollection);
            _addParamMethods.Add(typeof(IEnumerable), AddParamMethods.AddParamObjectCollection);
            // Covers properties declared exactly as object; values of unregistered types reach
            // AddParamObject directly through AddParameter's fallback.
            _addParamMethods.Add(typeof(object), AddParamMethods.AddParamObject);
            // Model-writer table: the same key set as the creator table, but many shapes share one
            // writer.
            _updateModelMethods.Add(typeof(bool), UpdateModelMethods.UpdateModelBool);
            _updateModelMethods.Add(typeof(bool?), UpdateModelMethods.UpdateModelBoolNull);
            _updateModelMethods.Add(typeof(Enum), UpdateModelMethods.UpdateModelEnum);
            _updateModelMethods.Add(typeof(int), UpdateModelMethods.UpdateModelInt);
            _updateModelMethods.Add(typeof(uint), UpdateModelMethods.UpdateModelUInt);
            _updateModelMethods.Add(typeof(float), UpdateModelMethods.UpdateModelFloat);
            _updateModelMethods.Add(typeof(double), UpdateModelMethods.UpdateModelDouble);
            _updateModelMethods.Add(typeof(DateTime), UpdateModelMethods.UpdateModelDateTime);
            _updateModelMethods.Add(typeof(System.Drawing.Color), UpdateModelMethods.UpdateModelColor);
            _updateModelMethods.Add(typeof(string), UpdateModelMethods.UpdateModelString);
            _updateModelMethods.Add(typeof(double?), UpdateModelMethods.UpdateModelDoubleNull);
            _updateModelMethods.Add(typeof(System.IO.FileInfo), UpdateModelMethods.UpdateModelFileInfo);
            _updateModelMethods.Add(typeof(System.IO.DirectoryInfo), UpdateModelMethods.UpdateModelDirectoryInfo);
            _updateModelMethods.Add(typeof(ImageSource), UpdateModelMethods.UpdateModelImage);
            // Triple-number tuples write back through the writer of their element type, for
            // example Tuple<int, int, int> uses UpdateModelInt, as do the SerializableTuple and
            // ValueRange forms further down.
            _updateModelMethods.Add(typeof(Tuple<int, int, int>), UpdateModelMethods.UpdateModelInt);
            _updateModelMethods.Add(typeof(Tuple<uint, uint, uint>), UpdateModelMethods.UpdateModelUInt);
            _updateModelMethods.Add(typeof(Tuple<float, float, float>), UpdateModelMethods.UpdateModelFloat);
            _updateModelMethods.Add(typeof(Tuple<double, double, double>), UpdateModelMethods.UpdateModelDouble);
            _updateModelMethods.Add(typeof(Tuple<DateTime, DateTime, DateTime>), UpdateModelMethods.UpdateModelDateTime);
            _updateModelMethods.Add(typeof(Tuple<string, double>), UpdateModelMethods.UpdateModelUnitValue);
            // The range form (unit, value, min, max) shares the writer of the plain unit-value
            // shape; the same pairing repeats for every range variant below.
            _updateModelMethods.Add(typeof(Tuple<string, double, double, double>), UpdateModelMethods.UpdateModelUnitValue);
            _updateModelMethods.Add(typeof(Tuple<double, string>), UpdateModelMethods.UpdateModelValueInnerUnit);
            _updateModelMethods.Add(typeof(Tuple<double, double, double, string>), UpdateModelMethods.UpdateModelValueInnerUnit);
            _updateModelMethods.Add(typeof(Tuple<Tuple<string, double>, IEnumerable<string>>), UpdateModelMethods.UpdateModelUnitValueVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<string, double>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelUnitValueVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<double, string>, IEnumerable<string>>), UpdateModelMethods.UpdateModelValueInnerUnitVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<double, string>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelValueInnerUnitVariants);
            _updateModelMethods.Add(typeof(Tuple<int, double>), UpdateModelMethods.UpdateModelTypeValue);
            _updateModelMethods.Add(typeof(Tuple<int, double, double, double>), UpdateModelMethods.UpdateModelTypeValue);
            _updateModelMethods.Add(typeof(Tuple<double, int>), UpdateModelMethods.UpdateModelValueInnerType);
            _updateModelMethods.Add(typeof(Tuple<double, double, double, int>), UpdateModelMethods.UpdateModelValueInnerType);
            _updateModelMethods.Add(typeof(Tuple<Tuple<int, double>, IEnumerable<string>>), UpdateModelMethods.UpdateModelTypeValueVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<int, double>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelTypeValueVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<double, int>, IEnumerable<string>>), UpdateModelMethods.UpdateModelValueInnerTypeVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<double, int>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelValueInnerTypeVariants);
            _updateModelMethods.Add(typeof(Tuple<int, string, double>), UpdateModelMethods.UpdateModelTypeUnitValue);
            _updateModelMethods.Add(typeof(Tuple<int, string, double, double, double>), UpdateModelMethods.UpdateModelTypeUnitValue);
            _updateModelMethods.Add(typeof(Tuple<double, int, string>), UpdateModelMethods.UpdateModelValueInnerTypeUnit);
            _updateModelMethods.Add(typeof(Tuple<double, double, double, int, string>), UpdateModelMethods.UpdateModelValueInnerTypeUnit);
            _updateModelMethods.Add(typeof(Tuple<Tuple<int, string, double>, IEnumerable<string>>), UpdateModelMethods.UpdateModelTypeUnitValueVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<int, string, double>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelTypeUnitValueVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<double, int, string>, IEnumerable<string>>), UpdateModelMethods.UpdateModelValueInnerTypeUnitVariants);
            _updateModelMethods.Add(typeof(Tuple<Tuple<double, int, string>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelValueInnerTypeUnitVariants);
            _updateModelMethods.Add(typeof(Tuple<System.IO.FileSystemInfo, IEnumerable<System.IO.FileSystemInfo>>), UpdateModelMethods.UpdateModelTupleVariantsFileSystemInfo);
            _updateModelMethods.Add(typeof(Tuple<int, IEnumerable<int>>), UpdateModelMethods.UpdateModelTupleVariantsInt);
            _updateModelMethods.Add(typeof(Tuple<string, IEnumerable<string>>), UpdateModelMethods.UpdateModelTupleVariantsString);
            _updateModelMethods.Add(typeof(Tuple<object, IEnumerable<object>>), UpdateModelMethods.UpdateModelTupleVariantsObject);
            _updateModelMethods.Add(typeof(Tuple<string, string[]>), UpdateModelMethods.UpdateModelTupleSwitchableVariantsString);
            _updateModelMethods.Add(typeof(Tuple<object, object[]>), UpdateModelMethods.UpdateModelTupleSwitchableVariantsObject);
            _updateModelMethods.Add(typeof(Tuple<IEnumerable, Type>), UpdateModelMethods.UpdateModelObjectTypedCollection);
            _updateModelMethods.Add(typeof(SerializableTuple<int, int, int>), UpdateModelMethods.UpdateModelInt);
            _updateModelMethods.Add(typeof(SerializableTuple<uint, uint, uint>), UpdateModelMethods.UpdateModelUInt);
            _updateModelMethods.Add(typeof(SerializableTuple<float, float, float>), UpdateModelMethods.UpdateModelFloat);
            _updateModelMethods.Add(typeof(SerializableTuple<double, double, double>), UpdateModelMethods.UpdateModelDouble);
            _updateModelMethods.Add(typeof(SerializableTuple<DateTime, DateTime, DateTime>), UpdateModelMethods.UpdateModelDateTime);
            _updateModelMethods.Add(typeof(SerializableTuple<string, double>), UpdateModelMethods.UpdateModelUnitValue);
            _updateModelMethods.Add(typeof(SerializableTuple<string, double, double, double>), UpdateModelMethods.UpdateModelUnitValue);
            _updateModelMethods.Add(typeof(SerializableTuple<double, string>), UpdateModelMethods.UpdateModelValueInnerUnit);
            _updateModelMethods.Add(typeof(SerializableTuple<double, double, double, string>), UpdateModelMethods.UpdateModelValueInnerUnit);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>>), UpdateModelMethods.UpdateModelUnitValueVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelUnitValueVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>>), UpdateModelMethods.UpdateModelValueInnerUnitVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelValueInnerUnitVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<int, double>), UpdateModelMethods.UpdateModelTypeValue);
            _updateModelMethods.Add(typeof(SerializableTuple<int, double, double, double>), UpdateModelMethods.UpdateModelTypeValue);
            _updateModelMethods.Add(typeof(SerializableTuple<double, int>), UpdateModelMethods.UpdateModelValueInnerType);
            _updateModelMethods.Add(typeof(SerializableTuple<double, double, double, int>), UpdateModelMethods.UpdateModelValueInnerType);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>>), UpdateModelMethods.UpdateModelTypeValueVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelTypeValueVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>>), UpdateModelMethods.UpdateModelValueInnerTypeVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelValueInnerTypeVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<int, string, double>), UpdateModelMethods.UpdateModelTypeUnitValue);
            _updateModelMethods.Add(typeof(SerializableTuple<int, string, double, double, double>), UpdateModelMethods.UpdateModelTypeUnitValue);
            _updateModelMethods.Add(typeof(SerializableTuple<double, int, string>), UpdateModelMethods.UpdateModelValueInnerTypeUnit);
            _updateModelMethods.Add(typeof(SerializableTuple<double, double, double, int, string>), UpdateModelMethods.UpdateModelValueInnerTypeUnit);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>>), UpdateModelMethods.UpdateModelTypeUnitValueVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelTypeUnitValueVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>>), UpdateModelMethods.UpdateModelValueInnerTypeUnitVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>, double, double>), UpdateModelMethods.UpdateModelValueInnerTypeUnitVariants);
            _updateModelMethods.Add(typeof(SerializableTuple<System.IO.FileSystemInfo, IEnumerable<System.IO.FileSystemInfo>>), UpdateModelMethods.UpdateModelTupleVariantsFileSystemInfo);
            _updateModelMethods.Add(typeof(SerializableTuple<int, IEnumerable<int>>), UpdateModelMethods.UpdateModelTupleVariantsInt);
            _updateModelMethods.Add(typeof(SerializableTuple<string, IEnumerable<string>>), UpdateModelMethods.UpdateModelTupleVariantsString);
            _updateModelMethods.Add(typeof(SerializableTuple<object, IEnumerable<object>>), UpdateModelMethods.UpdateModelTupleVariantsObject);
            _updateModelMethods.Add(typeof(SerializableTuple<string, string[]>), UpdateModelMethods.UpdateModelTupleSwitchableVariantsString);
            _updateModelMethods.Add(typeof(SerializableTuple<object, object[]>), UpdateModelMethods.UpdateModelTupleSwitchableVariantsObject);
            _updateModelMethods.Add(typeof(SerializableTuple<IEnumerable, Type>), UpdateModelMethods.UpdateModelObjectTypedCollection);
            _updateModelMethods.Add(typeof(ValueRangeInt), UpdateModelMethods.UpdateModelInt);
            _updateModelMethods.Add(typeof(ValueRangeUInt), UpdateModelMethods.UpdateModelUInt);
            _updateModelMethods.Add(typeof(ValueRangeFloat), UpdateModelMethods.UpdateModelFloat);
            _updateModelMethods.Add(typeof(ValueRangeDouble), UpdateModelMethods.UpdateModelDouble);
            _updateModelMethods.Add(typeof(ValueRangeDateTime), UpdateModelMethods.UpdateModelDateTime);
            _updateModelMethods.Add(typeof(ValueRangeDoubleNull), UpdateModelMethods.UpdateModelDoubleNull);
            _updateModelMethods.Add(typeof(UnitValue), UpdateModelMethods.UpdateModelUnitValue);
            _updateModelMethods.Add(typeof(UnitValueRange), UpdateModelMethods.UpdateModelUnitValue);
            _updateModelMethods.Add(typeof(BaseValueUnit), UpdateModelMethods.UpdateModelValueInnerUnit);
            _updateModelMethods.Add(typeof(BaseValueRangeUnit), UpdateModelMethods.UpdateModelValueInnerUnit);
            _updateModelMethods.Add(typeof(TypeValue), UpdateModelMethods.UpdateModelTypeValue);
            _updateModelMethods.Add(typeof(TypeValueRange), UpdateModelMethods.UpdateModelTypeValue);
            _updateModelMethods.Add(typeof(BaseValueType), UpdateModelMethods.UpdateModelValueInnerType);
            _updateModelMethods.Add(typeof(BaseValueRangeType), UpdateModelMethods.UpdateModelValueInnerType);
            _updateModelMethods.Add(typeof(TypeUnitValue), UpdateModelMethods.UpdateModelTypeUnitValue);
            _updateModelMethods.Add(typeof(TypeUnitValueRange), UpdateModelMethods.UpdateModelTypeUnitValue);
            _updateModelMethods.Add(typeof(BaseValueTypeUnit), UpdateModelMethods.UpdateModelValueInnerTypeUnit);
            _updateModelMethods.Add(typeof(BaseValueRangeTypeUnit), UpdateModelMethods.UpdateModelValueInnerTypeUnit);
            _updateModelMethods.Add(typeof(ValueVariants<System.IO.FileSystemInfo>), UpdateModelMethods.UpdateModelTupleVariantsFileSystemInfo);
            _updateModelMethods.Add(typeof(ValueVariants<int>), UpdateModelMethods.UpdateModelTupleVariantsInt);
            _updateModelMethods.Add(typeof(ValueVariants<string>), UpdateModelMethods.UpdateModelTupleVariantsString);
            _updateModelMethods.Add(typeof(ValueVariants<object>), UpdateModelMethods.UpdateModelTupleVariantsObject);
            _updateModelMethods.Add(typeof(ValueVariantsFileSystemInfo), UpdateModelMethods.UpdateModelTupleVariantsFileSystemInfo);
            _updateModelMethods.Add(typeof(ValueVariantsInt), UpdateModelMethods.UpdateModelTupleVariantsInt);
            _updateModelMethods.Add(typeof(ValueVariantsString), UpdateModelMethods.UpdateModelTupleVariantsString);
            _updateModelMethods.Add(typeof(ValueVariantsObject), UpdateModelMethods.UpdateModelTupleVariantsObject);
            _updateModelMethods.Add(typeof(ValueSwitchableVariants<string>), UpdateModelMethods.UpdateModelTupleSwitchableVariantsString);
            _updateModelMethods.Add(typeof(ValueSwitchableVariants<object>), UpdateModelMethods.UpdateModelTupleSwitchableVariantsObject);
            _updateModelMethods.Add(typeof(ValueSwitchableVariantsString), UpdateModelMethods.UpdateModelTupleSwitchableVariantsString);
            _updateModelMethods.Add(typeof(ValueSwitchableVariantsObject), UpdateModelMethods.UpdateModelTupleSwitchableVariantsObject);
            // The named variants types share the writers and refresh methods of their shapes.
            _updateModelMethods.Add(typeof(UnitValueVariants), UpdateModelMethods.UpdateModelUnitValueVariants);
            _updateModelMethods.Add(typeof(UnitValueVariantsRange), UpdateModelMethods.UpdateModelUnitValueVariants);
            _updateModelMethods.Add(typeof(BaseValueUnitVariants), UpdateModelMethods.UpdateModelValueInnerUnitVariants);
            _updateModelMethods.Add(typeof(BaseValueUnitVariantsRange), UpdateModelMethods.UpdateModelValueInnerUnitVariants);
            _updateModelMethods.Add(typeof(TypeValueVariants), UpdateModelMethods.UpdateModelTypeValueVariants);
            _updateModelMethods.Add(typeof(TypeValueVariantsRange), UpdateModelMethods.UpdateModelTypeValueVariants);
            _updateModelMethods.Add(typeof(BaseValueTypeVariants), UpdateModelMethods.UpdateModelValueInnerTypeVariants);
            _updateModelMethods.Add(typeof(BaseValueTypeVariantsRange), UpdateModelMethods.UpdateModelValueInnerTypeVariants);
            _updateModelMethods.Add(typeof(TypeUnitValueVariants), UpdateModelMethods.UpdateModelTypeUnitValueVariants);
            _updateModelMethods.Add(typeof(TypeUnitValueVariantsRange), UpdateModelMethods.UpdateModelTypeUnitValueVariants);
            _updateModelMethods.Add(typeof(BaseValueTypeUnitVariants), UpdateModelMethods.UpdateModelValueInnerTypeUnitVariants);
            _updateModelMethods.Add(typeof(BaseValueTypeUnitVariantsRange), UpdateModelMethods.UpdateModelValueInnerTypeUnitVariants);
            _updateModelMethods.Add(typeof(CollectionType), UpdateModelMethods.UpdateModelObjectTypedCollection);
            _updateModelMethods.Add(typeof(IEnumerable), UpdateModelMethods.UpdateModelObjectCollection);
            // Matches properties declared exactly as object. Unregistered types still reach
            // UpdateModelObject through UpdateModel's fallback.
            _updateModelMethods.Add(typeof(object), UpdateModelMethods.UpdateModelObject);
            // Row-refresh table, with the same key set and the same sharing pattern as the
            // model-writer table.
            _updateRowMethods.Add(typeof(bool), UpdateRowMethods.UpdateRowBool);
            _updateRowMethods.Add(typeof(bool?), UpdateRowMethods.UpdateRowBoolNull);
            _updateRowMethods.Add(typeof(Enum), UpdateRowMethods.UpdateRowEnum);
            _updateRowMethods.Add(typeof(int), UpdateRowMethods.UpdateRowInt);
            _updateRowMethods.Add(typeof(uint), UpdateRowMethods.UpdateRowUInt);
            _updateRowMethods.Add(typeof(float), UpdateRowMethods.UpdateRowFloat);
            _updateRowMethods.Add(typeof(double), UpdateRowMethods.UpdateRowDouble);
            _updateRowMethods.Add(typeof(DateTime), UpdateRowMethods.UpdateRowDateTime);
            _updateRowMethods.Add(typeof(System.Drawing.Color), UpdateRowMethods.UpdateRowColor);
            _updateRowMethods.Add(typeof(string), UpdateRowMethods.UpdateRowString);
            _updateRowMethods.Add(typeof(double?), UpdateRowMethods.UpdateRowDoubleNull);
            // FileInfo and DirectoryInfo share one row refresher here, while each has its own
            // creator and model writer.
            _updateRowMethods.Add(typeof(System.IO.FileInfo), UpdateRowMethods.UpdateRowFileSystemInfo);
            _updateRowMethods.Add(typeof(System.IO.DirectoryInfo), UpdateRowMethods.UpdateRowFileSystemInfo);
            _updateRowMethods.Add(typeof(ImageSource), UpdateRowMethods.UpdateRowImage);
            _updateRowMethods.Add(typeof(Tuple<int, int, int>), UpdateRowMethods.UpdateRowInt);
            _updateRowMethods.Add(typeof(Tuple<uint, uint, uint>), UpdateRowMethods.UpdateRowUInt);
            _updateRowMethods.Add(typeof(Tuple<float, float, float>), UpdateRowMethods.UpdateRowFloat);
            _updateRowMethods.Add(typeof(Tuple<double, double, double>), UpdateRowMethods.UpdateRowDouble);
            _updateRowMethods.Add(typeof(Tuple<DateTime, DateTime, DateTime>), UpdateRowMethods.UpdateRowDateTime);
            _updateRowMethods.Add(typeof(Tuple<string, double>), UpdateRowMethods.UpdateRowUnitValue);
            _updateRowMethods.Add(typeof(Tuple<string, double, double, double>), UpdateRowMethods.UpdateRowUnitValue);
            _updateRowMethods.Add(typeof(Tuple<double, string>), UpdateRowMethods.UpdateRowValueInnerUnit);
            _updateRowMethods.Add(typeof(Tuple<double, double, double, string>), UpdateRowMethods.UpdateRowValueInnerUnit);
            _updateRowMethods.Add(typeof(Tuple<Tuple<string, double>, IEnumerable<string>>), UpdateRowMethods.UpdateRowUnitValueVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<string, double>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowUnitValueVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<double, string>, IEnumerable<string>>), UpdateRowMethods.UpdateRowValueInnerUnitVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<double, string>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowValueInnerUnitVariants);
            _updateRowMethods.Add(typeof(Tuple<int, double>), UpdateRowMethods.UpdateRowTypeValue);
            _updateRowMethods.Add(typeof(Tuple<int, double, double, double>), UpdateRowMethods.UpdateRowTypeValue);
            _updateRowMethods.Add(typeof(Tuple<double, int>), UpdateRowMethods.UpdateRowValueInnerType);
            _updateRowMethods.Add(typeof(Tuple<double, double, double, int>), UpdateRowMethods.UpdateRowValueInnerType);
            _updateRowMethods.Add(typeof(Tuple<Tuple<int, double>, IEnumerable<string>>), UpdateRowMethods.UpdateRowTypeValueVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<int, double>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowTypeValueVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<double, int>, IEnumerable<string>>), UpdateRowMethods.UpdateRowValueInnerTypeVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<double, int>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowValueInnerTypeVariants);
            _updateRowMethods.Add(typeof(Tuple<int, string, double>), UpdateRowMethods.UpdateRowTypeUnitValue);
            _updateRowMethods.Add(typeof(Tuple<int, string, double, double, double>), UpdateRowMethods.UpdateRowTypeUnitValue);
            _updateRowMethods.Add(typeof(Tuple<double, int, string>), UpdateRowMethods.UpdateRowValueInnerTypeUnit);
            _updateRowMethods.Add(typeof(Tuple<double, double, double, int, string>), UpdateRowMethods.UpdateRowValueInnerTypeUnit);
            _updateRowMethods.Add(typeof(Tuple<Tuple<int, string, double>, IEnumerable<string>>), UpdateRowMethods.UpdateRowTypeUnitValueVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<int, string, double>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowTypeUnitValueVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<double, int, string>, IEnumerable<string>>), UpdateRowMethods.UpdateRowValueInnerTypeUnitVariants);
            _updateRowMethods.Add(typeof(Tuple<Tuple<double, int, string>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowValueInnerTypeUnitVariants);
            _updateRowMethods.Add(typeof(Tuple<System.IO.FileSystemInfo, IEnumerable<System.IO.FileSystemInfo>>), UpdateRowMethods.UpdateRowTupleVariantsFileSystemInfo);
            _updateRowMethods.Add(typeof(Tuple<int, IEnumerable<int>>), UpdateRowMethods.UpdateRowTupleVariantsInt);
            _updateRowMethods.Add(typeof(Tuple<string, IEnumerable<string>>), UpdateRowMethods.UpdateRowTupleVariantsString);
            _updateRowMethods.Add(typeof(Tuple<object, IEnumerable<object>>), UpdateRowMethods.UpdateRowTupleVariantsObject);
            _updateRowMethods.Add(typeof(Tuple<string, string[]>), UpdateRowMethods.UpdateRowTupleSwitchableVariantsString);
            _updateRowMethods.Add(typeof(Tuple<object, object[]>), UpdateRowMethods.UpdateRowTupleSwitchableVariantsObject);
            _updateRowMethods.Add(typeof(Tuple<IEnumerable, Type>), UpdateRowMethods.UpdateRowObjectTypedCollection);
            _updateRowMethods.Add(typeof(SerializableTuple<int, int, int>), UpdateRowMethods.UpdateRowInt);
            _updateRowMethods.Add(typeof(SerializableTuple<uint, uint, uint>), UpdateRowMethods.UpdateRowUInt);
            _updateRowMethods.Add(typeof(SerializableTuple<float, float, float>), UpdateRowMethods.UpdateRowFloat);
            _updateRowMethods.Add(typeof(SerializableTuple<double, double, double>), UpdateRowMethods.UpdateRowDouble);
            _updateRowMethods.Add(typeof(SerializableTuple<DateTime, DateTime, DateTime>), UpdateRowMethods.UpdateRowDateTime);
            _updateRowMethods.Add(typeof(SerializableTuple<string, double>), UpdateRowMethods.UpdateRowUnitValue);
            _updateRowMethods.Add(typeof(SerializableTuple<string, double, double, double>), UpdateRowMethods.UpdateRowUnitValue);
            _updateRowMethods.Add(typeof(SerializableTuple<double, string>), UpdateRowMethods.UpdateRowValueInnerUnit);
            _updateRowMethods.Add(typeof(SerializableTuple<double, double, double, string>), UpdateRowMethods.UpdateRowValueInnerUnit);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>>), UpdateRowMethods.UpdateRowUnitValueVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<string, double>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowUnitValueVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>>), UpdateRowMethods.UpdateRowValueInnerUnitVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<double, string>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowValueInnerUnitVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<int, double>), UpdateRowMethods.UpdateRowTypeValue);
            _updateRowMethods.Add(typeof(SerializableTuple<int, double, double, double>), UpdateRowMethods.UpdateRowTypeValue);
            _updateRowMethods.Add(typeof(SerializableTuple<double, int>), UpdateRowMethods.UpdateRowValueInnerType);
            _updateRowMethods.Add(typeof(SerializableTuple<double, double, double, int>), UpdateRowMethods.UpdateRowValueInnerType);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>>), UpdateRowMethods.UpdateRowTypeValueVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<int, double>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowTypeValueVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>>), UpdateRowMethods.UpdateRowValueInnerTypeVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowValueInnerTypeVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<int, string, double>), UpdateRowMethods.UpdateRowTypeUnitValue);
            _updateRowMethods.Add(typeof(SerializableTuple<int, string, double, double, double>), UpdateRowMethods.UpdateRowTypeUnitValue);
            _updateRowMethods.Add(typeof(SerializableTuple<double, int, string>), UpdateRowMethods.UpdateRowValueInnerTypeUnit);
            _updateRowMethods.Add(typeof(SerializableTuple<double, double, double, int, string>), UpdateRowMethods.UpdateRowValueInnerTypeUnit);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>>), UpdateRowMethods.UpdateRowTypeUnitValueVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<int, string, double>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowTypeUnitValueVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>>), UpdateRowMethods.UpdateRowValueInnerTypeUnitVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<SerializableTuple<double, int, string>, IEnumerable<string>, double, double>), UpdateRowMethods.UpdateRowValueInnerTypeUnitVariants);
            _updateRowMethods.Add(typeof(SerializableTuple<System.IO.FileSystemInfo, IEnumerable<System.IO.FileSystemInfo>>), UpdateRowMethods.UpdateRowTupleVariantsFileSystemInfo);
            _updateRowMethods.Add(typeof(SerializableTuple<int, IEnumerable<int>>), UpdateRowMethods.UpdateRowTupleVariantsInt);
            _updateRowMethods.Add(typeof(SerializableTuple<string, IEnumerable<string>>), UpdateRowMethods.UpdateRowTupleVariantsString);
            _updateRowMethods.Add(typeof(SerializableTuple<object, IEnumerable<object>>), UpdateRowMethods.UpdateRowTupleVariantsObject);
            _updateRowMethods.Add(typeof(SerializableTuple<string, string[]>), UpdateRowMethods.UpdateRowTupleSwitchableVariantsString);
            _updateRowMethods.Add(typeof(SerializableTuple<object, object[]>), UpdateRowMethods.UpdateRowTupleSwitchableVariantsObject);
            _updateRowMethods.Add(typeof(SerializableTuple<IEnumerable, Type>), UpdateRowMethods.UpdateRowObjectTypedCollection);
            _updateRowMethods.Add(typeof(ValueRangeInt), UpdateRowMethods.UpdateRowInt);
            _updateRowMethods.Add(typeof(ValueRangeUInt), UpdateRowMethods.UpdateRowUInt);
            _updateRowMethods.Add(typeof(ValueRangeFloat), UpdateRowMethods.UpdateRowFloat);
            _updateRowMethods.Add(typeof(ValueRangeDouble), UpdateRowMethods.UpdateRowDouble);
            _updateRowMethods.Add(typeof(ValueRangeDateTime), UpdateRowMethods.UpdateRowDateTime);
            _updateRowMethods.Add(typeof(ValueRangeDoubleNull), UpdateRowMethods.UpdateRowDoubleNull);
            _updateRowMethods.Add(typeof(UnitValue), UpdateRowMethods.UpdateRowUnitValue);
            _updateRowMethods.Add(typeof(UnitValueRange), UpdateRowMethods.UpdateRowUnitValue);
            _updateRowMethods.Add(typeof(BaseValueUnit), UpdateRowMethods.UpdateRowValueInnerUnit);
            _updateRowMethods.Add(typeof(BaseValueRangeUnit), UpdateRowMethods.UpdateRowValueInnerUnit);
            _updateRowMethods.Add(typeof(TypeValue), UpdateRowMethods.UpdateRowTypeValue);
            _updateRowMethods.Add(typeof(TypeValueRange), UpdateRowMethods.UpdateRowTypeValue);
            _updateRowMethods.Add(typeof(BaseValueType), UpdateRowMethods.UpdateRowValueInnerType);
            _updateRowMethods.Add(typeof(BaseValueRangeType), UpdateRowMethods.UpdateRowValueInnerType);
            _updateRowMethods.Add(typeof(TypeUnitValue), UpdateRowMethods.UpdateRowTypeUnitValue);
            _updateRowMethods.Add(typeof(TypeUnitValueRange), UpdateRowMethods.UpdateRowTypeUnitValue);
            _updateRowMethods.Add(typeof(BaseValueTypeUnit), UpdateRowMethods.UpdateRowValueInnerTypeUnit);
            _updateRowMethods.Add(typeof(BaseValueRangeTypeUnit), UpdateRowMethods.UpdateRowValueInnerTypeUnit);
            _updateRowMethods.Add(typeof(ValueVariants<System.IO.FileSystemInfo>), UpdateRowMethods.UpdateRowTupleVariantsFileSystemInfo);
            _updateRowMethods.Add(typeof(ValueVariants<int>), UpdateRowMethods.UpdateRowTupleVariantsInt);
            _updateRowMethods.Add(typeof(ValueVariants<string>), UpdateRowMethods.UpdateRowTupleVariantsString);
            _updateRowMethods.Add(typeof(ValueVariants<object>), UpdateRowMethods.UpdateRowTupleVariantsObject);
            _updateRowMethods.Add(typeof(ValueVariantsFileSystemInfo), UpdateRowMethods.UpdateRowTupleVariantsFileSystemInfo);
            _updateRowMethods.Add(typeof(ValueVariantsInt), UpdateRowMethods.UpdateRowTupleVariantsInt);
            _updateRowMethods.Add(typeof(ValueVariantsString), UpdateRowMethods.UpdateRowTupleVariantsString);
            _updateRowMethods.Add(typeof(ValueVariantsObject), UpdateRowMethods.UpdateRowTupleVariantsObject);
            _updateRowMethods.Add(typeof(ValueSwitchableVariants<string>), UpdateRowMethods.UpdateRowTupleSwitchableVariantsString);
            _updateRowMethods.Add(typeof(ValueSwitchableVariants<object>), UpdateRowMethods.UpdateRowTupleSwitchableVariantsObject);
            _updateRowMethods.Add(typeof(ValueSwitchableVariantsString), UpdateRowMethods.UpdateRowTupleSwitchableVariantsString);
            _updateRowMethods.Add(typeof(ValueSwitchableVariantsObject), UpdateRowMethods.UpdateRowTupleSwitchableVariantsObject);
            _updateRowMethods.Add(typeof(UnitValueVariants), UpdateRowMethods.UpdateRowUnitValueVariants);
            _updateRowMethods.Add(typeof(UnitValueVariantsRange), UpdateRowMethods.UpdateRowUnitValueVariants);
            _updateRowMethods.Add(typeof(BaseValueUnitVariants), UpdateRowMethods.UpdateRowValueInnerUnitVariants);
            _updateRowMethods.Add(typeof(BaseValueUnitVariantsRange), UpdateRowMethods.UpdateRowValueInnerUnitVariants);
            _updateRowMethods.Add(typeof(TypeValueVariants), UpdateRowMethods.UpdateRowTypeValueVariants);
            _updateRowMethods.Add(typeof(TypeValueVariantsRange), UpdateRowMethods.UpdateRowTypeValueVariants);
            _updateRowMethods.Add(typeof(BaseValueTypeVariants), UpdateRowMethods.UpdateRowValueInnerTypeVariants);
            _updateRowMethods.Add(typeof(BaseValueTypeVariantsRange), UpdateRowMethods.UpdateRowValueInnerTypeVariants);
            _updateRowMethods.Add(typeof(TypeUnitValueVariants), UpdateRowMethods.UpdateRowTypeUnitValueVariants);
            _updateRowMethods.Add(typeof(TypeUnitValueVariantsRange), UpdateRowMethods.UpdateRowTypeUnitValueVariants);
            _updateRowMethods.Add(typeof(BaseValueTypeUnitVariants), UpdateRowMethods.UpdateRowValueInnerTypeUnitVariants);
            _updateRowMethods.Add(typeof(BaseValueTypeUnitVariantsRange), UpdateRowMethods.UpdateRowValueInnerTypeUnitVariants);
            _updateRowMethods.Add(typeof(CollectionType), UpdateRowMethods.UpdateRowObjectTypedCollection);
            _updateRowMethods.Add(typeof(IEnumerable), UpdateRowMethods.UpdateRowObjectCollection);
            // Last default entry. Types not registered here still reach UpdateRowObject through
            // UpdateRow's fallback.
            _updateRowMethods.Add(typeof(object), UpdateRowMethods.UpdateRowObject);
        }
        public static PropertyInfo[] GetOrderedProperties(Type type, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.GetField, bool orderFromBase = true) {
            // Maps each type in the inheritance chain to a depth: the given type 0, its base -1,
            // and so on down to object.
            Dictionary<Type, int> order = new Dictionary<Type, int>();
            int level = 0;
            Type subType = type;
            do {
                // For example, with Derived : Base : object this gives Derived 0, Base -1 and
                // object -2.
                order[subType] = level--;
                subType = subType.BaseType;
            } while (subType != null);
            if (orderFromBase) {
                // Ascending depth puts base-class properties first (Base at -1 before Derived at
                // 0). OrderBy is stable, so within one class the order GetProperties returned is
                // kept.
                return type.GetProperties(flags).OrderBy(property => order[property.DeclaringType]).ToArray();
            } else {
                // Descending depth reverses the grouping, so Derived's properties come before
                // Base's.
                return type.GetProperties(flags).OrderByDescending(property => order[property.DeclaringType]).ToArray();
            }
        }
        public static void SetColumn(string name, string symbol, string description, ResourceManager manager = null) {
            // The static column dictionary is created on first use; it serves rows that have no
            // parent grid.
            if (ColumnsStatic == null) {
                ColumnsStatic = new ObservableColumnDictionary();
            }
            if (manager == null) {
                // Without a manager, display names are looked up in the library's own text
                // resources.
                manager = Texts.ResourceManager;
            }
            // Upsert by name: an existing column is updated in place, so bindings to it stay
            // valid, and a new one is added otherwise.
            ColumnViewModel column = ColumnsStatic[name];
            if (column == null) {
                ColumnsStatic.Add(new ColumnViewModel {
                    Name = name,
                    DisplayName = DisplayNameConverter.GetDisplayName(name, manager),
                    Symbol = symbol,
                    Description = description
                });
            } else {
                column.DisplayName = DisplayNameConverter.GetDisplayName(name, manager);
                column.Symbol = symbol;
                column.Description = description;
            }
        }
        /// <summary>
        /// Same upsert as the overload above, but the display name is taken as given instead of
        /// being looked up.
        /// </summary>
        public static void SetColumn(string name, string symbol, string description, string displayName) {
            if (ColumnsStatic == null) {
                ColumnsStatic = new ObservableColumnDictionary();
            }
            ColumnViewModel column = ColumnsStatic[name];
            if (column == null) {
                ColumnsStatic.Add(new ColumnViewModel {
                    Name = name,
                    DisplayName = displayName,
                    Symbol = symbol,
                    Description = description
                });
            } else {
                column.DisplayName = displayName;
                column.Symbol = symbol;
                column.Description = description;
            }
        }
        public static void SetAdd(Type type, Action<RowViewModel, Type, string, object, bool> add, bool delete = false) {
            // A non-null delegate replaces an existing entry or adds a new one, so unlike
            // Dictionary.Add this never throws for an existing type.
            if (add != null) {
                if (_addParamMethods.ContainsKey(type)) {
                    _addParamMethods[type] = add;
                } else {
                    _addParamMethods.Add(type, add);
                }
            } else if (delete) {
                if (_addParamMethods.ContainsKey(type)) {
                    _addParamMethods.Remove(type);
                }
            }
        }
        public static void SetUpdateModel(Type type, Action<ParameterViewModel, PropertyInfo, object> model, bool delete = false) {
            // Same upsert and delete rules as SetAdd, applied to the model-writer table.
            if (model != null) {
                if (_updateModelMethods.ContainsKey(type)) {
                    _updateModelMethods[type] = model;
                } else {
                    _updateModelMethods.Add(type, model);
                }
            } else if (delete) {
                if (_updateModelMethods.ContainsKey(type)) {
                    _updateModelMethods.Remove(type);
                }
            }
        }
        public static void SetUpdateRow(Type type, Action<ParameterViewModel, PropertyInfo, object> row, bool delete = false) {
            // Same upsert and delete rules as SetAdd, applied to the row-refresh table.
            if (row != null) {
                if (_updateRowMethods.ContainsKey(type)) {
                    _updateRowMethods[type] = row;
                } else {
                    _updateRowMethods.Add(type, row);
                }
            } else if (delete) {
                if (_updateRowMethods.ContainsKey(type)) {
                    _updateRowMethods.Remove(type);
                }
            }
        }
        public static void SetType(Type type, Action<RowViewModel, Type, string, object, bool> add, Action<ParameterViewModel, PropertyInfo, object> model, Action<ParameterViewModel, PropertyInfo, object> row, bool delete = false) {
            // Applies one delete flag to all three tables. With delete false, passing null for one
            // delegate leaves that table unchanged while the others are set.
            SetAdd(type, add, delete);
            SetUpdateModel(type, model, delete);
            SetUpdateRow(type, row, delete);
        }
        public void HideUnits() {
            // Only parameters that are ParameterUnitValueViewModel or derive from it are affected;
            // nothing here turns units back on.
            foreach (ParameterUnitValueViewModel parameter in Parameters.Values.OfType<ParameterUnitValueViewModel>()) {
                parameter.ShowUnit = false;
            }
        }
        public void HideUnits(int type) {
            // Same as HideUnits(), limited to parameters whose UnitType equals the given number.
            foreach (ParameterUnitValueViewModel parameter in Parameters.Values.OfType<ParameterUnitValueViewModel>().Where(item => item.UnitType == type)) {
                parameter.ShowUnit = false;
            }
        }
        public void SetColumnUnits() {
            // Needs a parent grid: free-standing rows keep their units.
            if (Parent != null && Parent.Columns != null) {
                ColumnViewModel column;
                foreach (ParameterUnitValueViewModel parameter in Parameters.Values.OfType<ParameterUnitValueViewModel>()) {
                    column = Parent.Columns[parameter.Name];
                    // Columns without a unit leave the parameter's unit as it is; a set unit is
                    // applied through UnitChange.
                    if (column != null && column.Unit != null) {
                        parameter.UnitChange = column.Unit;
                    }
                }
            }
        }
        public List<string> ValidateErrors() {
            List<string> error = new List<string>();
            // Hidden rows report no errors at all. Visible rows collect each parameter's messages,
            // passing the row's DisplayName to every parameter.
            if (Visibility) {
                foreach (ParameterViewModel parameter in _parameters.Values) {
                    error.AddRange(parameter.ValidateErrors(DisplayName));
                }
            }
            // Never null; an empty list means nothing was reported.
            return error;
        }
    }
}
