/*
 * Holds one numeric parameter for a data grid row, together with a unit name and an integer unit
 * type. The number and its limits are stored in the *Inner fields and properties. The Value,
 * MinValue and MaxValue properties pass them through UnitConverter with the current unit when
 * read, and back through it when written. Many tuple-typed properties let a binding read or write
 * unit, type, value and limits in one assignment. Each setter chains through the scalar
 * properties, so their change notifications and conversions still happen. Validation goes through
 * the column indexer, which checks the unit first and then the stored value against its limits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AutoDataGrid.Resources;
using System.ComponentModel;
using Interfaces;

using AutoDataGrid.Models.Tuple.SpecializedOverrides; //for overriden Tuple classes
using CommonConverters;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Inherits the value storage (_value, SetValue, _error, validation helpers) from the
    /// double-typed limits template and adds the unit layer on top.
    /// </summary>
    public class ParameterUnitValueViewModel : ParameterViewModelTemplateWithLimits<double>
    {
        /// <summary>
        /// Class-wide defaults that Init copies into each new instance. Changing them later does
        /// not affect instances that already exist.
        /// </summary>
        protected static bool _forceBaseUnitStatic = false;
        public static bool ForceBaseUnitStatic { get { return _forceBaseUnitStatic; } set { _forceBaseUnitStatic = value; } }

        protected static bool _canForceBaseUnitStatic = false;
        public static bool CanForceBaseUnitStatic { get { return _canForceBaseUnitStatic; } set { _canForceBaseUnitStatic = value; } }

        protected static bool _showUnitStatic = true;
        public static bool ShowUnitStatic { get { return _showUnitStatic; } set { _showUnitStatic = value; } }

        /// <summary>
        /// The initial text comes from the localized resources; the setter raises a change only
        /// when the text actually differs.
        /// </summary>
        protected string _forceUnitText = Texts.ForceBaseUnit;
        public string ForceUnitText 
        {
            get { return _forceUnitText; } 
            set 
            { 
                if(_forceUnitText!=value) 
                {
                    _forceUnitText = value;
                    OnPropertyChanged("ForceUnitText");
                }
            } 
        }

        protected bool _forceBaseUnit;
        public bool ForceBaseUnit
        {
            get
            {
                return _forceBaseUnit;
            }

            set
            {
                if (_forceBaseUnit != value)
                {
                    _forceBaseUnit = value;
                    OnPropertyChanged("ForceBaseUnit");
                }
            }
        }

        /// <summary>
        /// Stored independently of _showUnit, but the getter reports true only when the unit is
        /// also shown.
        /// </summary>
        protected bool _canForceBaseUnit;
        public bool CanForceBaseUnit
        {
            get
            {
                return _canForceBaseUnit && _showUnit;
            }

            set
            {
                if (_canForceBaseUnit != value)
                {
                    _canForceBaseUnit = value;
                    OnPropertyChanged("CanForceBaseUnit");
                }
            }
        }

        protected bool _showUnit;
        public bool ShowUnit
        {
            get
            {
                return _showUnit;
            }

            set
            {
                if (_showUnit != value)
                {
                    _showUnit = value;
                    OnPropertyChanged("ShowUnit");
                    // CanForceBaseUnit is raised here as well because its getter depends on
                    // _showUnit.
                    OnPropertyChanged("CanForceBaseUnit");
                }
            }
        }

        protected string _unit;

        /// <summary>
        /// Passed by ref to every UnitConverter call, so a conversion or CheckType may rewrite it.
        /// </summary>
        protected int _unitType;
        public int UnitType
        {
            get
            {
                return _unitType;
            }

            set
            {
                // Changing the type also resets the unit to that type's entry in BaseUnits. This
                // goes through the Unit setter, which ignores a blank or unchanged name.
                if (value!=_unitType)
                {
                    _unitType = value;
                    Unit = UnitConverter.BaseUnits[_unitType];
                    OnUnitTypeChanged();
                }
            }
        }

        /// <summary>
        /// Static and only settable inside the assembly; nothing in this class reads it.
        /// </summary>
        protected static double _doublePrecision = 1e-12;
        public static double DoublePrecision
        {
            get
            {
                return _doublePrecision;
            }

            internal set
            {
                _doublePrecision = value;
            }
        }

        protected double _minValue = double.NegativeInfinity;
        public double MinValue 
        {
            get
            {
                // Reads the stored lower limit converted with the current unit. The stored field
                // keeps its number when the unit changes, so the displayed limit follows the unit.
                return UnitConverter.Convert(_minValue, _unit, ref _unitType);
            }

            set
            {
                // Converts the displayed number back before storing it, so MinValueInner always
                // holds the unconverted form.
                MinValueInner = UnitConverter.ConvertBack(value, _unit, ref _unitType);
            }
        }

        public double MinValueInner
        {
            get
            {
                return _minValue;
            }

            set
            {
                if(value!=_minValue)
                {
                    _minValue = value;
                    // Value is raised alongside MinValue so that anything bound to Value re-reads
                    // it after the limit moves.
                    OnPropertyChanged("Value");
                    OnPropertyChanged("MinValue");
                }
            }
        }

        protected double _maxValue = double.PositiveInfinity;
        public double MaxValue 
        {
            get
            {
                return UnitConverter.Convert(_maxValue, _unit, ref _unitType);
            }

            set
            {
                MaxValueInner = UnitConverter.ConvertBack(value, _unit, ref _unitType);
            }
        }
        public double MaxValueInner
        {
            get
            {
                return _maxValue;
            }

            set
            {
                if(value!=_maxValue)
                {
                    _maxValue = value;
                    // Mirrors MinValueInner: Value is raised too, so bindings to Value refresh
                    // when the upper limit changes.
                    OnPropertyChanged("Value");
                    OnPropertyChanged("MaxValue");
                }
            }
        }

        public override double Value
        {
            get 
            {
                return UnitConverter.Convert(ValueInner,_unit, ref _unitType);
            }

            set 
            {
                // NaN skips the conversion and is stored as-is. Unlike a real number, it leaves
                // any previous _error in place.
                if (Double.IsNaN(value))
                {
                    ValueInner = value;
                }
                else
                {
                    // A real number clears the stored error before the converted value is handed
                    // to SetValue.
                    _error = null;
                    ValueInner = UnitConverter.ConvertBack(value, _unit, ref _unitType);
                }
            }
        }

        public double ValueInner
        {
            get { return _value; }
            // NaN never equals itself, so assigning NaN always reaches SetValue even when the
            // stored value is already NaN.
            set { if (_value != value) SetValue(value); }
        }

        public string Unit
        {
            get
            {
                return _unit;
            }

            set
            {
                // Null, empty or whitespace names are ignored, so the unit can never be cleared
                // through this setter.
                if (value != _unit)
                {
                    if (!String.IsNullOrWhiteSpace(value))
                    { SetUnit(value); }
                }
            }
        }

        /// <summary>
        /// Write-only alternative to Unit. It swaps the unit without OnUnitChanged and instead
        /// raises Value, Unit and the full value-changed chain, because the stored number stays the
        /// same while its converted reading changes.
        /// </summary>
        public string UnitChange
        {
            set
            {
                if (value != _unit)
                {
                    if (!String.IsNullOrWhiteSpace(value))
                    {
                        SetUnitInner(value);
                        OnPropertyChanged("Value");
                        OnPropertyChanged("Unit");
                        OnValueChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Records the name and lets UnitConverter.CheckType adjust _unitType to match it. It
        /// raises no notifications itself.
        /// </summary>
        protected void SetUnitInner(string value)
        {
            _unit = value;
            UnitConverter.CheckType(_unit, ref _unitType);
        }

        protected void SetUnit(string value)
        {
            SetUnitInner(value);
            OnUnitChanged();
        }

        /// <summary>
        /// Write-only: switches the unit while keeping the stored value at the number it had before
        /// the switch.
        /// </summary>
        public string ConvertToUnit
        {
            set
            {
                if (_unit != value)
                {
                    double inner = ValueInner;
                    Unit = value;
                    ValueInner = inner;
                }
            }
        }

        /// <summary>
        /// Pairs the unit with the converted value; the setter assigns Unit before Value so that
        /// the number is converted back with the new unit.
        /// </summary>
        public UnitValue UnitValue
        { 
            get
            {
                return new UnitValue(Unit, Value);
            }

            set
             {
                 Unit = value.Item1;
                 Value = value.Item2;
             } 
        }

        /// <summary>
        /// Pairs the stored, unconverted value with the unit; the setter changes the unit first,
        /// then the stored value, which needs no conversion.
        /// </summary>
        public BaseValueUnit ValueInnerUnit
        {
            get
            {
                return new BaseValueUnit(ValueInner, Unit);
            }

            set
            {
                Unit = value.Item2;
                ValueInner = value.Item1;
            }
        }

        /// <summary>
        /// The setter assigns the unit first, then value and limits through their converting
        /// setters, so all three are converted back with the new unit.
        /// </summary>
        public UnitValueRange UnitValueRange
        {
            get
            {
                return new UnitValueRange(Unit, Value, MinValue, MaxValue);
            }

            set
            {
                Unit = value.Item1;
                Value = value.Item2;
                MinValue = value.Item3;
                MaxValue = value.Item4;
            }
        }

        /// <summary>
        /// Same four parts as UnitValueRange but with the stored numbers, which are written
        /// directly after the unit.
        /// </summary>
        public BaseValueRangeUnit ValueInnerRangeInnerUnit
        {
            get
            {
                return new BaseValueRangeUnit(ValueInner, MinValueInner, MaxValueInner, Unit);
            }

            set
            {
                Unit = value.Item4;
                ValueInner = value.Item1;
                MinValueInner = value.Item2;
                MaxValueInner = value.Item3;
            }
        }

        /// <summary>
        /// The setter applies the type first, which can reset the unit to that type's base unit
        /// before Value is converted back.
        /// </summary>
        public TypeValue TypeValue
        {
            get { return new TypeValue(_unitType, ValueInner); } 
            set 
            { 
                UnitType = value.Item1;
                Value = value.Item2; 
            } 
        }

        public BaseValueType ValueInnerType
        {
            get { return new BaseValueType(ValueInner, _unitType); } 
            set 
            { 
                UnitType = value.Item2;
                ValueInner = value.Item1; 
            } 
        }

        /// <summary>
        /// The setter writes the type first, so Value, MinValue and MaxValue are converted back
        /// with the unit that the type change left in place.
        /// </summary>
        public TypeValueRange TypeValueRange
        {
            get
            {
                return new TypeValueRange(_unitType, ValueInner, MinValueInner, MaxValueInner);
            }

            set
            {
                UnitType = value.Item1;
                Value = value.Item2;
                MinValue = value.Item3;
                MaxValue = value.Item4;
            }
        }

        public BaseValueRangeType ValueInnerRangeInnerType
        {
            get
            {
                return new BaseValueRangeType(ValueInner, MinValueInner, MaxValueInner, _unitType);
            }

            set
            {
                UnitType = value.Item4;
                ValueInner = value.Item1;
                MinValueInner = value.Item2;
                MaxValueInner = value.Item3;
            }
        }

        /// <summary>
        /// The setter writes the type first and then the unit, so an explicit unit replaces the
        /// base unit that the type change may have set.
        /// </summary>
        public TypeUnitValue TypeUnitValue
        {
            get { return new TypeUnitValue(_unitType, _unit, Value); }
            set
            {
                UnitType = value.Item1;
                Unit = value.Item2;
                Value = value.Item3;
            }
        }

        public BaseValueTypeUnit ValueInnerTypeUnit
        {
            get { return new BaseValueTypeUnit(ValueInner, _unitType, _unit); }
            set
            {
                UnitType = value.Item2;
                Unit = value.Item3;
                ValueInner = value.Item1;
            }
        }

        /// <summary>
        /// Same order as TypeUnitValue: type, then unit, then the converted value and limits.
        /// </summary>
        public TypeUnitValueRange TypeUnitValueRange
        {
            get
            {
                return new TypeUnitValueRange(_unitType, _unit, Value, MinValue, MaxValue);
            }

            set
            {
                UnitType = value.Item1;
                Unit = value.Item2;
                Value = value.Item3;
                MinValue = value.Item4;
                MaxValue = value.Item5;
            }
        }

        /// <summary>
        /// Type, then unit, then the stored numbers, which are assigned without conversion.
        /// </summary>
        public BaseValueRangeTypeUnit ValueInnerRangeInnerTypeUnit
        {
            get
            {
                return new BaseValueRangeTypeUnit(ValueInner, MinValueInner, MaxValueInner, _unitType, _unit);
            }

            set
            {
                UnitType = value.Item4;
                Unit = value.Item5;
                ValueInner = value.Item1;
                MinValueInner = value.Item2;
                MaxValueInner = value.Item3;
            }
        }

        public ParameterUnitValueViewModel()
        { Init(); }

        /// <summary>
        /// Copies the value state through the base constructor and the unit fields directly.
        /// ShowUnit, CanForceBaseUnit and ForceBaseUnit come from the current static defaults, not
        /// from the source.
        /// </summary>
        public ParameterUnitValueViewModel(ParameterUnitValueViewModel source):base(source)
        {
            Init();
            _unitType = source._unitType;
            _unit = source._unit;
            _minValue = source._minValue;
            _maxValue = source._maxValue;
        }

        /// <summary>
        /// Each field constructor starts the base with NaN. It sets the unit before the limits and
        /// the limits before the value, so the converting setters see the final unit and the range
        /// exists before the value is validated.
        /// </summary>
        public ParameterUnitValueViewModel(RowViewModel parent, string name, 
                                           int type, double value = 0, double minValue = Double.NegativeInfinity, double maxValue = Double.PositiveInfinity,
                                           bool enabled = true)
            : base(Double.NaN, parent, name, false)
        {
            Init();
            // Written to the field rather than UnitType, so no UnitTypeChanged notification fires
            // during construction.
            _unitType = type;
            Unit = UnitConverter.BaseUnits[type];
            MinValue = minValue;
            MaxValue = maxValue;
            Value = value;
            Enabled = Active = enabled;
        }

        public ParameterUnitValueViewModel(RowViewModel parent, string name, 
                                           double valueInner = 0, double minValueInner = Double.NegativeInfinity, double maxValueInner = Double.PositiveInfinity,
                                           int type = 0,
                                           bool enabled = true)
            : base(Double.NaN, parent, name, false)
        {
            Init();
            _unitType = type;
            Unit = UnitConverter.BaseUnits[type];
            MinValueInner = minValueInner;
            MaxValueInner = maxValueInner;
            ValueInner = valueInner;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// With the default empty unit the Unit setter ignores the name, leaving _unit unset and
        /// _unitType at zero.
        /// </summary>
        public ParameterUnitValueViewModel(RowViewModel parent, string name, 
                                           string unit = "", double value = 0, double minValue = Double.NegativeInfinity, double maxValue = Double.PositiveInfinity,
                                           bool enabled = true)
            : base(Double.NaN, parent, name, false)
        {
            Init();
            Unit = unit;
            MinValue = minValue;
            MaxValue = maxValue;
            Value = value;
            Enabled = Active = enabled;
        }

        public ParameterUnitValueViewModel(RowViewModel parent, string name,
                                           double valueInner = 0, double minValueInner = Double.NegativeInfinity, double maxValueInner = Double.PositiveInfinity,
                                           string unit = "", bool enabled = true)
            : base(Double.NaN, parent, name, false)
        {
            Init();
            Unit = unit;
            MinValueInner = minValueInner;
            MaxValueInner = maxValueInner;
            ValueInner = valueInner;
            Enabled = Active = enabled;
        }
        /// <summary>
        /// The type is set first; a non-blank unit then passes through CheckType, which may adjust
        /// that type.
        /// </summary>
        public ParameterUnitValueViewModel(RowViewModel parent, string name, 
                                           int type = 0, string unit = "", double value = 0, double minValue = Double.NegativeInfinity, double maxValue = Double.PositiveInfinity, 
                                           bool enabled = true)
            : base(Double.NaN, parent, name, false)
        {
            Init();
            _unitType = type;
            Unit = unit;
            MinValue = minValue;
            MaxValue = maxValue;
            Value = value;
            Enabled = Active = enabled;
        }

        public ParameterUnitValueViewModel(RowViewModel parent, string name,
                                           double valueInner = 0, double minValueInner = Double.NegativeInfinity, double maxValueInner = Double.PositiveInfinity,
                                           int type = 0, string unit = "", bool enabled = true)
            : base(Double.NaN, parent, name, false)
        {
            Init();
            _unitType = type;
            Unit = unit;
            MinValueInner = minValueInner;
            MaxValueInner = maxValueInner;
            ValueInner = valueInner;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Must run before the other constructor steps, so the per-instance flags start from the
        /// static defaults.
        /// </summary>
        protected void Init()
        {
            _showUnit = _showUnitStatic;
            _canForceBaseUnit = _canForceBaseUnitStatic;
            _forceBaseUnit = _forceBaseUnitStatic;
        }

        protected override void UpdateParentDependentParameters() { }

        /// <summary>
        /// Columns named Parent or Scale never report an error. Limit and unit columns run the
        /// combined unit-and-range check, and every other column is handled by the base indexer.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Parent":
                    case "Scale":
                        return null;
                    case "MinValue":
                    case "MaxValue":
                    case "Unit":
                    case "UnitValue":
                    case "UnitValueRange":
                        return SetErrors(columnName, ValidateUnit());
                }
                return base[columnName];
            }
        }

        public string ValidateUnit()
        {
            // The available units for the current type go to the validator along with the type. A
            // unit error takes precedence, and only when there is none is the value range checked.
            string error = PropertyValidation.ValidateUnit(Unit, new object[] { UnitConverter.AvailableUnits(UnitType), UnitType });
            return error ?? ValidateValue();
        }

        public override string ValidateValue()
        {
            // Works on the stored number and stored limits together with the unit, display name,
            // Limits and any stored _error. A value that exceeds the range is therefore judged
            // independently of the displayed unit.
            return PropertyValidation.ValidateRange(ValueInner, new object[] { UnitType, MinValueInner, MaxValueInner, 
                                                                             _unit, DisplayName, Limits, _error });
        }

        protected void SetDefaultUnit()
        {
            // Only acts when forcing is on; otherwise the current unit is kept.
            if (_forceBaseUnit)
            {
                Unit = UnitConverter.BaseUnits[UnitType];
            }
        }

        public void SetUnit(int type,string unit)
        {
            // Silently does nothing unless the type matches the current one and the unit appears
            // among that type's ScaleValues keys.
            if(_unitType == type)
            {
                if(UnitConverter.ScaleValues[type].ContainsKey(unit))
                {
                    Unit = unit;
                }
            }
        }

        public override void OnValueChanged()
        {
            base.OnValueChanged();
            // Every value change also refreshes the composite UnitValue and UnitValueRange
            // bindings.
            OnUnitValueChanged();
        }

        public virtual void OnUnitChanged()
        {
            OnPropertyChanged("Unit");
            OnUnitValueChanged();
        }
        public virtual void OnUnitValueChanged()
        {
            OnPropertyChanged("UnitValue");
            OnPropertyChanged("UnitValueRange");
        }

        public virtual void OnUnitTypeChanged()
        {
            OnPropertyChanged("UnitType");
        }

        /// <summary>
        /// Sorting uses the stored number, so rows compare consistently even when they display
        /// different units.
        /// </summary>
        public override object SortValue
        {
            get
            {
                return ValueInner;
            }
        }
        /// <summary>
        /// Collects the combined unit-and-range check, so a unit problem hides any range problem in
        /// this list.
        /// </summary>
        protected override void ValidateErrorsInner(List<string> errors, string name = null)
        {
            string error = ValidateUnit();
            AddError(errors, error, name);
        }
    }
}
