using CommonConverters;
using AutoDataGrid.Controls.DataGrid;
using AutoDataGrid.Models;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;

namespace AutoDataGrid.ViewModels.UnitSettings
{
    using UnitSettings = AutoDataGrid.Models.UnitSettings;
    /// <summary>
    /// Представляет модель представления таблицы настройки единиц измерения
    /// </summary>
    public class UnitSettingsViewModel<T> : HierarchicalDataGridViewModel
        where T : UnitTypeSettings, new()
    {
        /// <summary>
        /// Устанавливает значение базовой единицы измерения
        /// </summary>
        protected UnitTypeSetUnit _setTypeUnit;

        /// <summary>
        /// Обработчик установки базовой единицы измерения
        /// </summary>
        /// <returns>Обработчик установки базовой единицы измерения</returns>
        public UnitTypeSetUnit SetTypeUnit
        {
            get { return _setTypeUnit; }
            set
            {
                if (_setTypeUnit != value)
                {
                    _setTypeUnit = value;
                    OnPropertyChanged("SetTypeUnit");
                }
            }
        }

        /// <summary>
        /// Инициализация модели представления таблицы настройки единиц измерения
        /// </summary>
        /// <param name="types">IEnumerable:Int32 - Типы единиц измерения</param>
        /// <param name="manager">Менеджер ресурсов</param>
        public UnitSettingsViewModel(IEnumerable<int> types = null, ResourceManager manager = null, bool changeBase = false)
            : base(manager)
        {
            // By default the base unit is written straight into UnitConverter.BaseUnits. Assigning
            // SetTypeUnit replaces this step, and a null handler skips it.
            _setTypeUnit = new UnitTypeSetUnit(UnitTypeSetUnit);

            Name = "UnitSettings";
            _ignoredColumns.Add("UnitType");

            FormatConverterSettings<T> settings = new FormatConverterSettings<T>();
            foreach (var typeSetting in (types == null ? settings : settings.Where(item => types.Contains(item.UnitType))))
            {
                // Types with no unit that has a selected value get no rows at all.
                if ((typeSetting.Items != null) && (typeSetting.Items.Count(item => ((item.Unit != null) && (item.Unit.SelectedValue != null))) > 0))
                {
                    var typeSettingRow = new HierarchicalRowViewModel(typeSetting, typeof(T), null, null, false, this, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, null, true);
                    // The base unit is changeable only when changeBase is set. Free text entry is
                    // disabled, so only the listed variants can be chosen.
                    typeSettingRow.Parameters["Unit"].Enabled = changeBase;
                    (typeSettingRow.Parameters["Unit"] as ParameterEditableVariantsViewModelString).IsEditable = false;
                    AddRow(typeSettingRow);
                    foreach (var unitSetting in typeSetting.Items)
                    {
                        var unitRow = new HierarchicalRowViewModel(unitSetting, typeof(UnitSettings), typeSettingRow, "Items", false, this, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, null, true);
                        SetDeleteEnabled(unitRow, typeSetting, unitSetting);
                        SetScaleAndDeltaEnabled(unitRow, unitSetting);
                        SetDenominatorAndDigitsAfterDotEnabled(unitRow, unitSetting);
                        // Forces the expander so the type row can be collapsed even though its
                        // child rows are added as separate grid rows.
                        typeSettingRow.ForceExpander = true;
                        AddRow(unitRow);
                    }
                    typeSettingRow.Items.Clear();
                }
            }
            AddExpanderColumn();

            // Every model property change is routed through ModelUpdateFunction, which recomputes
            // which cells can be edited.
            ModelUpdateInner = new ModelUpdateInner(ModelUpdateFunction);

            // Rows are fixed by the registered settings, so adding rows and saving or loading are
            // turned off.
            CanAdd = CanSaveLoad = false;

            RemoveItemsColumn("Items");
        }

        /// <summary>
        /// Устанавливает редактируемость значения параметра "Удалить"
        /// </summary>
        /// <param name="unitRow">Модель представления ряда таблицы с параметрами единицы измерения</param>
        /// <param name="typeSetting">Родительские настройки единицы измерения</param>
        /// <param name="unitSetting">Настройки единицы измерения</param>
        public void SetDeleteEnabled(RowViewModel unitRow, UnitTypeSettings typeSetting, UnitSettings unitSetting)
        {
            var deleteViewModel = unitRow.Parameters["Delete"] as ParameterBoolViewModel;
            if (deleteViewModel != null)
            {
                // The assignment sits inside the condition. Delete is enabled only when this unit
                // differs from the type's base unit. For the base unit row, a Delete flag that was
                // already set is cleared, so the base unit can never be removed.
                if (!(deleteViewModel.Enabled = (typeSetting.Unit.Item1 != unitSetting.Unit.Item1)))
                {
                    deleteViewModel.ValueBoxed = false;
                }
            }
        }

        /// <summary>
        /// Устанавливает редактируемость значений параметров "Scale" и "Delta"
        /// </summary>
        /// <param name="unitRow">Модель представления ряда таблицы с параметрами единицы измерения</param>
        /// <param name="unitSetting">Настройки единицы измерения</param>
        public void SetScaleAndDeltaEnabled(RowViewModel unitRow, UnitSettings unitSetting)
        {
            var scaleViewModel = unitRow.Parameters["Scale"];
            var deltaViewModel = unitRow.Parameters["Delta"];
            // Scale and Delta are editable when the unit is not among its own listed variants (a
            // custom unit) or when DynamicFactors is already set. The same value also decides
            // whether DynamicFactors itself can be toggled.
            var enabled = unitRow.Parameters["DynamicFactors"].Enabled = !unitSetting.Unit.Item2.Contains(unitSetting.Unit.Item1) || unitSetting.DynamicFactors;
            deltaViewModel.Enabled = enabled;
            scaleViewModel.Enabled = enabled;
        }

        /// <summary>
        /// Устанавливает редактируемость значения параметра "DigitsAfterDot"
        /// </summary>
        /// <param name="unitRow">Модель представления ряда таблицы с параметрами единицы измерения</param>
        /// <param name="unitSetting">Настройки единицы измерения</param>
        public void SetDenominatorAndDigitsAfterDotEnabled(RowViewModel unitRow, UnitSettings unitSetting)
        {
            var denominatorViewModel = unitRow.Parameters["Denominator"] as ParameterUIntViewModel;
            // A denominator only makes sense when the unit is not split into a sub-unit, that is,
            // when SubUnit equals Unit.
            denominatorViewModel.Enabled = (unitSetting.Unit.Item1 == unitSetting.SubUnit.Item1);
            SetDigitsAfterDotEnabled(unitRow, denominatorViewModel);
        }

        /// <summary>
        /// Устанавливает редактируемость значения параметра "DigitsAfterDot"
        /// </summary>
        /// <param name="unitRow">Модель представления ряда таблицы с параметрами единицы измерения</param>
        /// <param name="denominator">Модель представления числового параметра со значением знаменателя дроби</param>
        public void SetDigitsAfterDotEnabled(RowViewModel unitRow, ParameterUIntViewModel denominator)
        {
            // Decimal digits apply only when the denominator is 1. With a denominator of 8, for
            // example, values are shown as fractions, so DigitsAfterDot stays locked.
            unitRow.Parameters["DigitsAfterDot"].Enabled = denominator.Enabled && (denominator.Value == 1);
        }

        /// <summary>
        /// Может ли быть скопирован текущий ряд
        /// </summary>
        public override bool CanCopyRecord { get { return base.CanCopyRecord && (SelectedRecord.Model is UnitSettings); } }
        /// <summary>
        /// Может ли быть удалён текущий ряд
        /// </summary>
        public override bool CanDeleteRecord { get { return base.CanDeleteRecord && (SelectedRecord.Model is UnitSettings) && (((SelectedRecord as HierarchicalRowViewModel).ParentRow as HierarchicalRowViewModel).SubItems.Count() > 1); } }

        /// <summary>
        /// Функция обработки свойств моделей
        /// </summary>
        /// <param name="row">Ряд модели представления</param>
        /// <param name="name">Имя свойства</param>
        /// <param name="flags">Модификаторы доступа к свойствам</param>
        public virtual void ModelUpdateFunction(RowViewModel row, string name, bool updateName, BindingFlags flags)
        {
            if (row != null)
            {
                object model = row.Model;
                if (name != null)
                {
                    switch (name)
                    {
                        case "Unit":
                            if (model is UnitSettings)
                            {
                                HierarchicalRowViewModel hRow;
                                hRow = row as HierarchicalRowViewModel;
                                UnitSettings modelUnitSetting = model as UnitSettings;
                                int i = 0;
                                string baseUnit = modelUnitSetting.Unit.Item1;
                                string newUnit = baseUnit;
                                if (hRow != null)
                                {
                                    var hRows = hRow.Parent.Items.OfType<HierarchicalRowViewModel>().Where(item => (item.ParentRow == hRow.ParentRow));
                                    // Appends a growing counter until the name is unique among
                                    // rows under the same parent. For example, if "m" and "m1"
                                    // already exist, a copy named "m" becomes "m2". The row being
                                    // edited is excluded from the check, so it does not collide
                                    // with itself.
                                    while (hRows.FirstOrDefault(item => (item != row) && (item.Parameters[name].SortValue.ToString() == newUnit)) != null)
                                    {
                                        newUnit = $"{baseUnit}{++i}";
                                    }
                                    if (i > 0)
                                    {
                                        // A renamed unit has no converter entry of its own yet.
                                        // DynamicFactors is forced on so that its Scale and Delta
                                        // stay editable and are written to the converters on
                                        // apply.
                                        modelUnitSetting.Unit = new ValueVariantsString(newUnit, modelUnitSetting.Unit.Item2);
                                        modelUnitSetting.DynamicFactors = true;
                                    }
                                    // Delete availability depends on the parent type's base unit,
                                    // so it is only recomputed when such a parent exists.
                                    if ((hRow.ParentRow != null) && (hRow.ParentRow.Model is UnitTypeSettings))
                                    {
                                        SetDeleteEnabled(row, hRow.ParentRow.Model as UnitTypeSettings, modelUnitSetting);
                                    }
                                }
                                SetScaleAndDeltaEnabled(row, modelUnitSetting);
                                SetDenominatorAndDigitsAfterDotEnabled(row, modelUnitSetting);
                                // The full row is refreshed because the unit name, DynamicFactors
                                // and several enabled states may all have changed.
                                row.UpdateRow(flags, true);
                            }
                            else
                            if (model is UnitTypeSettings)
                            {
                                HierarchicalRowViewModel hRow;
                                hRow = row as HierarchicalRowViewModel;
                                if (hRow != null)
                                {
                                    // When a type's base unit changes, Delete availability is
                                    // recomputed for each of its child rows, since the old base
                                    // unit may now be deletable.
                                    foreach (HierarchicalRowViewModel item in Items.OfType<HierarchicalRowViewModel>().Where(item => (item.ParentRow == hRow)))
                                    {
                                        SetDeleteEnabled(item, model as UnitTypeSettings, item.Model as UnitSettings);
                                    }
                                }
                            }
                            break;
                        case "SubUnit":
                            if (model is UnitSettings)
                            {
                                UnitSettings modelUnitSetting = model as UnitSettings;
                                SetDenominatorAndDigitsAfterDotEnabled(row, modelUnitSetting);
                            }
                            break;
                        case "Denominator":
                            if (model is UnitSettings)
                            {
                                UnitSettings modelUnitSetting = model as UnitSettings;
                                SetDigitsAfterDotEnabled(row, row.Parameters["Denominator"] as ParameterUIntViewModel);
                                // Only the Denominator cell is refreshed, since the change affects
                                // DigitsAfterDot editability alone.
                                row.UpdateRow(name, flags);
                            }
                            break;
                        case "Scale":
                            row.UpdateRow(flags, true);
                            break;
                        case "Type":
                        case "Delete":
                        default:
                            break;
                    }
                }
                else
                {
                    // A null name means the whole row is processed: the function recurses once for
                    // each property of the row type, using the same flags.
                    Type type = row.Type;
                    if (type != null)
                    {
                        var properties = type.GetProperties(flags);
                        var names = properties.Select(item => item.Name);
                        foreach (var item in names)
                        {
                            ModelUpdateFunction(row, item, updateName, flags);
                        }
                    }
                }
            }
            else
            {
                // A null row applies the update to every row in the grid.
                foreach (RowViewModel item in Items)
                {
                    ModelUpdateFunction(item, name, updateName, flags);
                }
            }
        }

        /// <summary>
        /// Задаёт значение базовой единицы измерения
        /// </summary>
        /// <param name="type">Тип единиц измерения</param>
        /// <param name="unit">Значение базовой единицы измерения</param>
        public void UnitTypeSetUnit(int type, string unit)
        {
            CommonConverters.UnitConverter.BaseUnits[type] = unit;
        }

        /// <summary>
        /// Обновляет значения зарегистрированных настроек единиц измерения
        /// </summary>
        /// <param name="all">Заполнять ли подробные данные по единицам измерения</param>
        public void UpdateSettings(bool all = true)
        {
            try
            {
                // The denominator, precision and split entries of the types in this grid are
                // cleared and then rebuilt from their unit rows. Types filtered out by the
                // constructor keep theirs, and when all is false nothing is cleared.
                if (all)
                {
                    var types = MainItems.Select(item => (item.Model as UnitTypeSettings).UnitType).ToList();
                    FormatTypedConverter.ClearDenominator(types);
                    FormatTypedConverter.ClearUnitDecimalPrecision(types);
                    FormatTypedConverter.ClearUnitsToSplit(types);
                }
                int type = 0;
                foreach (HierarchicalRowViewModel typeRow in MainItems)
                {
                    // type is passed by ref so that the unit rows below are applied under their
                    // parent row's unit type.
                    UpdateTypeSetting(typeRow, ref type);
                    if (all)
                    {
                        foreach (HierarchicalRowViewModel unitRow in typeRow.SubItems)
                        {
                            UpdateUnitSetting(unitRow, type);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Отобразить окно редактора настроек единиц измерения
        /// </summary>
        /// <param name="width">Ширина окна или null</param>
        /// <param name="height">Высота окна или null</param>
        public void ShowUnitSettings(double? width = null, double? height = null)
        {
            ShowUnitSettings(this, width, height);
        }

        /// <summary>
        /// Отобразить окно редактора настроек единиц измерения
        /// </summary>
        /// <param name="width">Ширина окна или null</param>
        /// <param name="height">Высота окна или null</param>
        public static void ShowUnitSettings(UnitSettingsViewModel<T> viewModel, double? width = null, double? height = null)
        {
            var window = new ControlDataGridOKWindow() { DataContext = viewModel };
            if (width != null)
            {
                // The minimum size is raised to the requested size so that the window cannot be
                // shrunk below it. A larger existing minimum is kept.
                if (window.MinWidth < width.Value) window.MinWidth = width.Value;
                window.Width = width.Value;
            }
            if (height != null)
            {
                if (window.MinHeight < height.Value) window.MinHeight = height.Value;
                window.Height = height.Value;
            }
            var dialogResult = window.ShowDialog();
            // ShowDialog returns a nullable bool, and null counts as cancel. Converter settings
            // change only when the dialog is confirmed.
            if (dialogResult ?? false)
            {
                viewModel.UpdateSettings();
            }
        }

        /// <summary>
        /// Отобразить окно редактора настроек единиц измерения
        /// </summary>
        /// <param name="types">IEnumerable:Int32 - Типы единиц измерения</param>
        /// <param name="manager">Менеджер ресурсов</param>
        /// <param name="width">Ширина окна или null</param>
        /// <param name="height">Высота окна или null</param>
        public static void ShowUnitSettings(IEnumerable<int> types = null, ResourceManager manager = null, bool changeBase = false, double? width = null, double? height = null)
        {
            // A new view model is built on each call, so edits that were not confirmed are
            // discarded.
            ShowUnitSettings(new UnitSettingsViewModel<T>(types, manager, changeBase), width, height);
        }

        /// <summary>
        /// Задаёт параметрам модели представления таблицы с DataGrid редактор единиц измерения
        /// </summary>
        /// <param name="grid">Модель таблицы с DataGrid</param>
        /// <param name="type">Тип единиц измерения</param>
        /// <param name="unit">Текущий выбранный вариант для заполняемого параметра</param>
        public static void SetGridUnits(DataGridViewModel grid, int type, string unit, bool hideUnits = false, string spaces = "")
        {
            foreach (var row in grid.Items.Values)
            {
                SetRowUnits(row, type, unit, hideUnits, spaces);
            }
            if (hideUnits)
            {
                grid.HideParameterUnits(type, spaces);
            }
        }

        /// <summary>
        /// Задаёт параметрам модели представления таблицы с DataGrid редактор единиц измерения
        /// </summary>
        /// <param name="grid">Модель таблицы с DataGrid</param>
        /// <param name="units">Текущие выбранные варианты для заполняемых параметров</param>
        public static void SetGridUnits(DataGridViewModel grid, Dictionary<int, string> units, bool hideUnits = false, string spaces = "")
        {
            var firstRow = grid.Items.Values.FirstOrDefault();
            if (firstRow != null)
            {
                foreach (var unitParameter in firstRow.Parameters.Values.OfType<ParameterUnitValueViewModel>())
                {
                    // Only the first row is inspected to find unit types. The dictionary must hold
                    // every UnitType found there, or the indexer throws KeyNotFoundException.
                    // Units are hidden once at the end rather than per type.
                    SetGridUnits(grid, unitParameter.UnitType, units[unitParameter.UnitType], false, spaces);
                }
                if (hideUnits)
                {
                    grid.HideParameterUnits(spaces);
                }
            }
        }

        /// <summary>
        /// Задаёт параметрам модели представления ряда таблицы с DataGrid редактор единиц измерения
        /// </summary>
        /// <param name="row">Модель ряда таблицы с DataGrid</param>
        /// <param name="type">Тип единиц измерения</param>
        /// <param name="unit">Текущий выбранный вариант для заполняемого параметра</param>
        public static void SetRowUnits(RowViewModel row, int type, string unit, bool hideUnits = false, string spaces = "")
        {
            // Only parameters of the matching unit type are switched. UpdateSource(false) pushes
            // the new unit to the parameter.
            foreach (var unitParameter in row.Parameters.Values.OfType<ParameterUnitValueViewModel>().Where(item => item.UnitType == type))
            {
                unitParameter.UnitChange = unit;
                unitParameter.UpdateSource(false);
            }
            foreach (var unitCollectionParameter in row.Parameters.Values.OfType<ParameterCollectionViewModel>())
            {
                // Nested collection grids receive the same unit, so child tables follow their
                // parent row.
                SetGridUnits(unitCollectionParameter.Collection, type, unit, hideUnits, spaces);
            }
        }

        /// <summary>
        /// Задаёт параметрам модели представления ряда таблицы с DataGrid редактор единиц измерения
        /// </summary>
        /// <param name="row">Модель ряда таблицы с DataGrid</param>
        /// <param name="units">Текущие выбранные варианты для заполняемых параметров</param>
        public static void SetRowUnits(RowViewModel row, Dictionary<int, string> units, bool hideUnits = false, string spaces = "")
        {
            foreach (var unitParameter in row.Parameters.Values.OfType<ParameterUnitValueViewModel>())
            {
                // Each unit parameter triggers a full pass over the row for its type. The
                // dictionary must contain every UnitType present.
                SetRowUnits(row, unitParameter.UnitType, units[unitParameter.UnitType], hideUnits, spaces);
            }
        }

        /// <summary>
        /// Обновляет значения зарегистрированных настроек типа единиц измерения
        /// </summary>
        /// <param name="row">Модель представления значений ряда таблицы, содержащего настройки типа единиц измерения</param>
        /// <param name="type">Тип единиц измерения</param>
        public virtual void UpdateTypeSetting(RowViewModel row, ref int type)
        {
            var setting = row.Model as UnitTypeSettings;
            // The row model must be UnitTypeSettings. Its UnitType becomes the type used by the
            // unit rows that follow.
            type = setting.UnitType;
            // A type without a selected base unit keeps its previous base unit in the converter.
            // The type name is still updated.
            if ((_setTypeUnit != null) && (setting.Unit.Item1 != null))
            {
                _setTypeUnit(type, setting.Unit.Item1);
            }
            CommonConverters.UnitConverter.TypeNames[type] = setting.Type;
        }

        /// <summary>
        /// Обновляет значения зарегистрированных настроек единицы измерения
        /// </summary>
        /// <param name="row">Модель представления значений ряда таблицы, содержащего настройки единицы измерения</param>
        /// <param name="type">Тип единиц измерения</param>
        public virtual void UpdateUnitSetting(RowViewModel row, int type)
        {
            var setting = row.Model as UnitSettings;
            // Rows without a unit name are ignored.
            var unit = setting.Unit.Item1;
            if (unit != null)
            {
                var key = new Tuple<int, string>(type, unit);
                // The current base unit is never deleted, even if its Delete flag is set. It falls
                // through to the update branch instead.
                if (setting.Delete && (unit != CommonConverters.UnitConverter.BaseUnits[type]))
                {
                    CommonConverters.UnitConverter.ScaleValues[type].Remove(unit);
                    CommonConverters.UnitConverter.DeltaValues[type].Remove(unit);
                    if (CommonConverters.UnitConverter.DynamicFactors.Contains(key))
                    {
                        CommonConverters.UnitConverter.DynamicFactors.Remove(key);
                    }
                    FormatTypedConverter.RemoveDenominator(key);
                    FormatTypedConverter.RemoveUnitDecimalPrecision(key);
                    FormatTypedConverter.RemoveUnitToSplit(key);
                }
                else
                {
                    // An existing scale is overwritten only for units with DynamicFactors. Units
                    // not yet registered are always added.
                    if (CommonConverters.UnitConverter.ScaleValues[type].ContainsKey(unit))
                    {
                        if (setting.DynamicFactors)
                        {
                            CommonConverters.UnitConverter.ScaleValues[type][unit] = setting.Scale;
                        }
                    }
                    else
                    {
                        CommonConverters.UnitConverter.ScaleValues[type].Add(unit, setting.Scale);
                    }
                    if (CommonConverters.UnitConverter.DeltaValues[type].ContainsKey(unit))
                    {
                        if (setting.DynamicFactors)
                        {
                            CommonConverters.UnitConverter.DeltaValues[type][unit] = setting.Delta;
                        }
                    }
                    else if (setting.Delta != 0)
                    {
                        CommonConverters.UnitConverter.DeltaValues[type].Add(unit, setting.Delta);
                    }
                    // The DynamicFactors set is kept in step with the flag, so it holds each
                    // (type, unit) key at most once.
                    if (setting.DynamicFactors)
                    {
                        if (!CommonConverters.UnitConverter.DynamicFactors.Contains(key))
                        {
                            CommonConverters.UnitConverter.DynamicFactors.Add(key);
                        }
                    }
                    else
                    {
                        if (CommonConverters.UnitConverter.DynamicFactors.Contains(key))
                        {
                            CommonConverters.UnitConverter.DynamicFactors.Remove(key);
                        }
                    }
                    FormatTypedConverter.SetDenominator(key, setting.Denominator);
                    FormatTypedConverter.SetUnitDecimalPrecision(key, setting.DigitsAfterDot);
                    // The split target is the sub-unit name. When it equals the unit itself, no
                    // split takes place.
                    FormatTypedConverter.SetUnitToSplit(key, setting.SubUnit.Item1);
                }
            }
        }
    }

    /// <summary>
    /// Представляет модель представления таблицы настройки единиц измерения
    /// </summary>
    public class UnitSettingsViewModelWithBaseUnit : UnitSettingsViewModel<UnitTypeSettings>
    {
        /// <summary>
        /// Инициализация модели представления таблицы настройки единиц измерения c возможностью выбора базовой единицы измерения
        /// </summary>
        /// <param name="types">IEnumerable:Int32 - Типы единиц измерения</param>
        /// <param name="manager">Менеджер ресурсов</param>
        public UnitSettingsViewModelWithBaseUnit(IEnumerable<int> types = null, ResourceManager manager = null, bool changeBase = false)
            : base(types, manager, changeBase)
        { }

    }
}
