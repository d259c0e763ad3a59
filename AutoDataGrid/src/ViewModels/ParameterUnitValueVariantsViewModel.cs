using AutoDataGrid.Models.Tuple;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace AutoDataGrid.ViewModels
{
    /// <summary>
    /// Типизированная модель данных свойства грида
    /// Имя, Значение, Тип единицы измерения (например длина, масса, электрическое сопротивление, количество и др), Единица измерения
    /// </summary>
    public class ParameterUnitValueVariantsViewModel : ParameterUnitValueViewModel
    {
        #region Fields

        /// <summary>
        /// Конвертер для выдачи единиц измерения в соответствии с выбором пользователя
        /// </summary>
        protected IMultiValueConverter _converter;

        /// <summary>
        /// Коллекция возможных значений
        /// </summary>
        protected IEnumerable<string> _values;

        /// <summary>
        /// Выбранное возможное значение по индексу
        /// </summary>
        protected string _convertedValue;


        /// <summary>
        /// Индекс выбранного значения
        /// </summary>
        protected int _selectedIndex;

        #endregion


        #region Ctors


        /// <summary>
        /// Создание параметра с кортежем значения в и единицы измерения в int виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, System.Tuple<int, double> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, value.Item1, double.NaN, min, max, false)
        {
            // A null list leaves Values unset. The copy into an ObservableCollection means later
            // edits to the caller's sequence are not seen here.
            if (values != null) Values = new ObservableCollection<string>(values);
            // Value is set after Values so that the change notification already sees the list of
            // choices; the base was given NaN as a placeholder.
            Value = value.Item2;
            // In this overload Active follows enabled, while some other overloads force Active to
            // true.
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Создание параметра с кортежем значения в и единицы измерения в string виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, System.Tuple<string, double> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, value.Item1, double.NaN, min, max, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item2;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Создание параметра с кортежем значения в double и единицы измерения в int виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, System.Tuple<double, int> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, double.NaN, min, max, value.Item2, false)
        {
            // The base call here takes the unit after min and max, unlike the overloads that pass
            // the unit first.
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item1;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Создание параметра с кортежем значения в double и единицы измерения в string виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, System.Tuple<double, string> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, double.NaN, min, max, value.Item2, false)
        {
            // This body matches the double-and-int overload except that Active is always true
            // whatever enabled is.
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item1;
            Enabled = enabled;
            Active = true;
        }

        /// <summary>
        /// Создание параметра с кортежем значения и типа значения в int виде, единицы измерения в double и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, System.Tuple<int, string, double> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, value.Item1, value.Item2, double.NaN, min, max, false)
        {
            // Values is filled before Value so that handlers raised by the Value setter already
            // see the list.
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item3;
            Enabled = enabled;
            Active = true;
        }

        /// <summary>
        /// Создание параметра с кортежем значения и типа значения в string виде, единицы измерения в double и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, System.Tuple<double, int, string> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, double.NaN, min, max, value.Item2, value.Item3, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item1;
            Enabled = enabled;
            Active = true;
        }

        /// <summary>
        /// Создание параметра с сериализуемым кортежем значения в и единицы измерения в int виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, SerializableTuple<int, double> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, value.Item1, double.NaN, min, max, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item2;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Создание параметра с сериализуемым кортежем значения в и единицы измерения в string виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, SerializableTuple<string, double> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, value.Item1, double.NaN, min, max, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item2;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Создание параметра с сериализуемым кортежем значения в double и единицы измерения в int виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, SerializableTuple<double, int> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, double.NaN, min, max, value.Item2, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item1;
            Enabled = Active = enabled;
        }

        /// <summary>
        /// Создание параметра с сериализуемым кортежем значения в double и единицы измерения в string виде и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, SerializableTuple<double, string> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, double.NaN, min, max, value.Item2, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item1;
            Enabled = enabled;
            Active = true;
        }

        /// <summary>
        /// Создание параметра с сериализуемым кортежем значения и типа значения в int виде, единицы измерения в double и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, SerializableTuple<int, string, double> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, value.Item1, value.Item2, double.NaN, min, max, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item3;
            Enabled = enabled;
            Active = true;
        }

        /// <summary>
        /// Создание параметра с сериализуемым кортежем значения и типа значения в string виде, единицы измерения в double и коллекцией возможных значений
        /// </summary>
        public ParameterUnitValueVariantsViewModel(RowViewModel parent, string name, SerializableTuple<double, int, string> value, IEnumerable<string> values, double min = double.NegativeInfinity, double max = double.PositiveInfinity, bool enabled = true) : base(parent, name, double.NaN, min, max, value.Item2, value.Item3, false)
        {
            if (values != null) Values = new ObservableCollection<string>(values);
            Value = value.Item1;
            Enabled = enabled;
            Active = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Выбранный индекс из доступных вариантов
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Notification is raised only on a real change, so setting the same index again
                // sends nothing.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    OnPropertyChanged("SelectedIndex");
                }
            }
        }

        /// <summary>
        /// Конвертер для выдачи единиц измерения в соответствии с выбором пользователя
        /// </summary>
        public IMultiValueConverter Converter
        {
            get { return _converter; }
            set
            {
                // Setting the converter raises no notification, so a bound ConvertedValue keeps
                // its old text until Value or Values change.
                _converter = value;
            }
        }


        /// <summary>
        /// Выбранное возможное значение из списка доступных
        /// </summary>
        public string ConvertedValue
        {
            get
            {
                // The getter also caches its result in _convertedValue, which the setter compares
                // against to skip no-op writes.
                if (_converter != null) return _convertedValue = _converter.Convert(new object[] { _unit, _value, _unitType }, null, null, CultureInfo.CurrentUICulture) as string;
                // Without a converter the text is Value.ToString() in the current culture, so NaN
                // shows as that culture's NaN text.
                return (_convertedValue = Value.ToString());
            }
            set
            {
                // This compares with the text last produced by the getter, so a write equal to the
                // shown text does nothing.
                if (value != _convertedValue)
                {
                    if (_converter != null)
                    {
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // ConvertBack is expected to return an object array of unit string
                            // then boxed double; any other shape fails on the indexing or the cast
                            // below.
                            object[] conv = _converter.ConvertBack(value, null, null, CultureInfo.CurrentUICulture) as object[];
                            // Unit is set before Value so that the Value change notification
                            // already sees the new unit.
                            Unit = conv[0] as string;
                            Value = (double)conv[1];
                        }
                        else
                        {
                            // Empty or whitespace input clears both the unit and the value rather
                            // than being passed to the converter.
                            Unit = string.Empty;
                            Value = double.NaN;
                        }
                    }
                    else
                    {
                        // Text that cannot be parsed becomes NaN.
                        double res = double.NaN;
                        if (!double.TryParse(value, out res)) res = double.NaN;
                        Value = res;
                    }
                }
            }


        }

        /// <summary>
        /// Коллекция возможных значений
        /// </summary>
        public IEnumerable<string> Values
        {
            get
            {
                return _values;
            }
            set
            {
                // This is a reference check, so reassigning the same collection after changing it
                // in place sends no notification.
                if (_values != value)
                {
                    _values = value;
                    OnPropertyChanged("Values");
                    // ConvertedValues is rebuilt from _values on each read, so it must be
                    // announced whenever Values changes.
                    OnPropertyChanged("ConvertedValues");
                    OnValuesChanged();
                }
            }
        }

        public ObservableCollection<string> ConvertedValues
        {
            // A fresh copy on each read; changes made to it do not reach _values. A null _values
            // gives an empty collection.
            get { return _values == null ? new ObservableCollection<string>() : new ObservableCollection<string>(_values); }
        }

        #endregion

        public SerializableTuple<UnitValue, IEnumerable<string>> UnitValueVariants
        {
            // The unit and value are captured as a new UnitValue on each read, so editing the
            // returned tuple changes nothing here.
            get { return new SerializableTuple<UnitValue, IEnumerable<string>>(new UnitValue(Unit, Value), Values); }
            set
            {
                // The value part is applied before the list, so value notifications fire while the
                // old list is still in place.
                UnitValue = value.Item1;
                Values = value.Item2;
            }
        }

        public SerializableTuple<UnitValue, IEnumerable<string>, double, double> UnitValueVariantsRange
        {
            get { return new SerializableTuple<UnitValue, IEnumerable<string>, double, double>(new UnitValue(Unit, Value), Values, MinValue, MaxValue); }
            set
            {
                UnitValue = value.Item1;
                Values = value.Item2;
                // MinValue is set before MaxValue; a setter that checks one against the other sees
                // the old opposite bound at that point.
                MinValue = value.Item3;
                MaxValue = value.Item4;
            }
        }

        public SerializableTuple<TypeValue, IEnumerable<string>> TypeValueVariants
        {
            // The tuple pairs the unit type with the value in that type's base unit, as TypeValue does.
            get { return new SerializableTuple<TypeValue, IEnumerable<string>>(new TypeValue(_unitType, ValueInner), Values); }
            set
            {
                TypeValue = value.Item1;
                Values = value.Item2;
            }
        }

        public SerializableTuple<TypeValue, IEnumerable<string>, double, double> TypeValueVariantsRange
        {
            get { return new SerializableTuple<TypeValue, IEnumerable<string>, double, double>(new TypeValue(_unitType, ValueInner), Values, MinValueInner, MaxValueInner); }
            set
            {
                TypeValue = value.Item1;
                Values = value.Item2;
                MinValue = value.Item3;
                MaxValue = value.Item4;
            }
        }

        public SerializableTuple<TypeUnitValue, IEnumerable<string>> TypeUnitValueVariants
        {
            get { return new SerializableTuple<TypeUnitValue, IEnumerable<string>>(new TypeUnitValue(_unitType, _unit, Value), Values); }
            set
            {
                TypeUnitValue = value.Item1;
                Values = value.Item2;
            }
        }

        public SerializableTuple<TypeUnitValue, IEnumerable<string>, double, double> TypeUnitValueVariantsRange
        {
            get { return new SerializableTuple<TypeUnitValue, IEnumerable<string>, double, double>(new TypeUnitValue(_unitType, _unit, Value), Values, MinValue, MaxValue); }
            set
            {
                TypeUnitValue = value.Item1;
                Values = value.Item2;
                MinValue = value.Item3;
                MaxValue = value.Item4;
            }
        }

        public SerializableTuple<BaseValueUnit, IEnumerable<string>> ValueInnerUnitVariants
        {
            // This group uses ValueInner and the inner bounds in place of Value and
            // MinValue/MaxValue.
            get { return new SerializableTuple<BaseValueUnit, IEnumerable<string>>(new BaseValueUnit(ValueInner, Unit), Values); }
            set
            {
                ValueInnerUnit = value.Item1;
                Values = value.Item2;
            }
        }

        public SerializableTuple<BaseValueUnit, IEnumerable<string>, double, double> ValueInnerUnitVariantsRange
        {
            get { return new SerializableTuple<BaseValueUnit, IEnumerable<string>, double, double>(new BaseValueUnit(ValueInner, Unit), Values, MinValueInner, MaxValueInner); }
            set
            {
                ValueInnerUnit = value.Item1;
                Values = value.Item2;
                MinValueInner = value.Item3;
                MaxValueInner = value.Item4;
            }
        }

        public SerializableTuple<BaseValueType, IEnumerable<string>> ValueInnerTypeVariants
        {
            get { return new SerializableTuple<BaseValueType, IEnumerable<string>>(new BaseValueType(ValueInner, _unitType), Values); }
            set
            {
                ValueInnerType = value.Item1;
                Values = value.Item2;
            }
        }

        public SerializableTuple<BaseValueType, IEnumerable<string>, double, double> ValueInnerTypeVariantsRange
        {
            get { return new SerializableTuple<BaseValueType, IEnumerable<string>, double, double>(new BaseValueType(ValueInner, _unitType), Values, MinValueInner, MaxValueInner); }
            set
            {
                ValueInnerType = value.Item1;
                Values = value.Item2;
                MinValueInner = value.Item3;
                MaxValueInner = value.Item4;
            }
        }

        public SerializableTuple<BaseValueTypeUnit, IEnumerable<string>> ValueInnerTypeUnitVariants
        {
            get { return new SerializableTuple<BaseValueTypeUnit, IEnumerable<string>>(new BaseValueTypeUnit(ValueInner, _unitType, _unit), Values); }
            set
            {
                ValueInnerTypeUnit = value.Item1;
                Values = value.Item2;
            }
        }

        public SerializableTuple<BaseValueTypeUnit, IEnumerable<string>, double, double> ValueInnerTypeUnitVariantsRange
        {
            get { return new SerializableTuple<BaseValueTypeUnit, IEnumerable<string>, double, double>(new BaseValueTypeUnit(ValueInner, _unitType, _unit), Values, MinValueInner, MaxValueInner); }
            set
            {
                ValueInnerTypeUnit = value.Item1;
                Values = value.Item2;
                MinValueInner = value.Item3;
                MaxValueInner = value.Item4;
            }
        }


        public override string this[string columnName]
        {
            get
            {
                // The variant and converted-text columns are all checked against the unit; every
                // other column goes to the base check.
                switch (columnName)
                {
                    case "UnitValueVariantsRange":
                    case "UnitValueVariants":
                    case "ConvertedValue": 
                        return SetErrors(columnName, ValidateUnit());
                    default: return base[columnName];
                }
            }
        }


        #region Оповещения

        public override void OnValueChanged()
        {
            base.OnValueChanged();
            // ConvertedValue is computed from Value, so it must be announced on each value change.
            OnPropertyChanged("ConvertedValue");
            OnValuesChanged();
        }

        /// <summary>
        /// Вызывает событие при изменении доступных значений
        /// </summary>
        public void OnValuesChanged()
        {
        }

        public override void SendPropertyChanged()
        {
            base.SendPropertyChanged();
            OnValuesChanged();
        }

        #endregion
    }

}
