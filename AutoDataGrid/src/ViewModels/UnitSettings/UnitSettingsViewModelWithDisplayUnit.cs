/*
 * Keeps two levels of hierarchical rows in step: type rows, whose model is
 * UnitTypeSettingsWithDisplayUnit, and their sub-item rows, whose model is UnitSettings. After the
 * base handler runs, ModelUpdateFunction refreshes the matching row on the other level and
 * recomputes whether Denominator and DigitsAfterDot can be edited. UpdateTypeSetting follows the
 * chain of units from the type's unit through each SubUnit, updating every row it reaches, then
 * defers to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.Windows;

using AutoDataGrid.Models;
using Interfaces;

namespace AutoDataGrid.ViewModels.UnitSettings
{
	public class UnitSettingsViewModelWithDisplayUnit : UnitSettingsViewModel<UnitTypeSettingsWithDisplayUnit>
	{
		public UnitSettingsViewModelWithDisplayUnit(IEnumerable<int> types = null, ResourceManager manager = null, bool changeBase = false) : base(types, manager, changeBase) {}

		/// <summary>
		/// Finds the sub-row whose unit name equals this row's Unit.Item1; null for a
		/// non-hierarchical row or when no sub-row matches.
		/// </summary>
		private HierarchicalRowViewModel GetUnitRow(RowViewModel row) {
			if (row is HierarchicalRowViewModel) {
				string unit = (row.Model as UnitTypeSettings).Unit.Item1;
				return (row as HierarchicalRowViewModel).SubItems.FirstOrDefault(item => (item.Model as AutoDataGrid.Models.UnitSettings).Unit.Item1 == unit);
			} else {
				return null;
			}
		}

		private HierarchicalRowViewModel GetParentRow(RowViewModel row) {
			if (row is HierarchicalRowViewModel) {
				return (row as HierarchicalRowViewModel).ParentRow;
			} else {
				return null;
			}
		}

		/// <summary>
		/// Refreshes the unit row that matches a type row, if there is one.
		/// </summary>
		public void UpdateUnitRow(RowViewModel row) {
			HierarchicalRowViewModel unitRow = GetUnitRow(row);
			if (unitRow != null) {
				unitRow.SendPropertyChanged();
			}
		}

		/// <summary>
		/// Acts only when the edited unit row's model is the type's CurrentUnit. The inner settings
		/// are recomputed before the change notice, so the type row shows the new values.
		/// </summary>
		public void UpdateTypeRow(RowViewModel row) {
			HierarchicalRowViewModel typeRow = GetParentRow(row);
			if (typeRow != null) {
				UnitTypeSettingsWithDisplayUnit typeSetting = typeRow.Model as UnitTypeSettingsWithDisplayUnit;
				if (typeSetting.CurrentUnit == (row.Model as AutoDataGrid.Models.UnitSettings)) {
					typeSetting.UpdateCurrentUnitSettingsInner();
					typeRow.SendPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Denominator is editable only when the unit is its own sub-unit. For example, Unit "m"
		/// with SubUnit "m" enables it, while SubUnit "cm" disables it. DigitsAfterDot enablement
		/// then follows from the denominator.
		/// </summary>
		public void SetDenominatorAndDigitsAfterDotEnabled(RowViewModel typeRow, UnitTypeSettingsWithDisplayUnit typeSetting) {
			ParameterUIntViewModel denominator = typeRow.Parameters["Denominator"] as ParameterUIntViewModel;
			denominator.Enabled = (typeSetting.Unit.Item1 == typeSetting.SubUnit.Item1);
			SetDigitsAfterDotEnabled(typeRow, denominator);
		}

		/// <summary>
		/// Type rows refresh their matching unit row; unit rows refresh their parent type row.
		/// </summary>
		public void UpdateAllParams(RowViewModel row) {
			if (row.Model is UnitTypeSettingsWithDisplayUnit) {
				UpdateUnitRow(row);
			} else {
				UpdateTypeRow(row);
			}
		}

		/// <summary>
		/// A null row or name gets only the base handling. SubUnit and Denominator changes are
		/// applied to both the edited row and its counterpart, because the two levels describe the
		/// same unit.
		/// </summary>
		public override void ModelUpdateFunction(RowViewModel row, string name, bool updateName, BindingFlags flags) {
			base.ModelUpdateFunction(row, name, updateName, flags);
			if (row != null) {
				if (name != null) {
					switch (name) {
						case "Unit": {
							if (row.Model is UnitTypeSettingsWithDisplayUnit) {
								row.SendPropertyChanged();
							}
							break;
						}
						case "SubUnit": {
							UpdateAllParams(row);
							if (row.Model is UnitTypeSettingsWithDisplayUnit) {
								SetDenominatorAndDigitsAfterDotEnabled(row, row.Model as UnitTypeSettingsWithDisplayUnit);
								HierarchicalRowViewModel unitRow = GetUnitRow(row);
								if (unitRow != null) SetDenominatorAndDigitsAfterDotEnabled(unitRow, unitRow.Model as AutoDataGrid.Models.UnitSettings);
							} else {
								SetDenominatorAndDigitsAfterDotEnabled(row, row.Model as AutoDataGrid.Models.UnitSettings);
								HierarchicalRowViewModel typeRow = GetParentRow(row);
								if (typeRow != null) SetDenominatorAndDigitsAfterDotEnabled(typeRow, typeRow.Model as UnitTypeSettingsWithDisplayUnit);
							}
							break;
						}
						case "Denominator": {
							UpdateAllParams(row);
							SetDigitsAfterDotEnabled(row, row.Parameters[name] as ParameterUIntViewModel);
							if (row.Model is UnitTypeSettingsWithDisplayUnit) {
								HierarchicalRowViewModel unitRow = GetUnitRow(row);
								if (unitRow != null) SetDigitsAfterDotEnabled(unitRow, unitRow.Parameters[name] as ParameterUIntViewModel);
							} else {
								HierarchicalRowViewModel typeRow = GetParentRow(row);
								if (typeRow != null) SetDigitsAfterDotEnabled(typeRow, typeRow.Parameters[name] as ParameterUIntViewModel);
							}
							break;
						}
						case "DigitsAfterDot": {
							UpdateAllParams(row);
							break;
						}
						default: break;
					}
				}
			}
		}

		/// <summary>
		/// Example: type unit "km", row km has SubUnit "m", row m has SubUnit "m". The walk updates
		/// km, then m, then stops, and the base runs last.
		/// </summary>
		public override void UpdateTypeSetting(RowViewModel row, ref int type) {
			string unit = (row.Model as UnitTypeSettingsWithDisplayUnit).Unit.Item1;
			HierarchicalRowViewModel unitRow = (row as HierarchicalRowViewModel).SubItems.FirstOrDefault(item => (item.Model as AutoDataGrid.Models.UnitSettings).Unit.Item1 == unit);
			HashSet<HierarchicalRowViewModel> visited = new HashSet<HierarchicalRowViewModel>();
			while (unitRow != null && visited.Add(unitRow)) {
				UpdateUnitSetting(unitRow, (row.Model as UnitTypeSettingsWithDisplayUnit).UnitType);
				unit = (unitRow.Model as AutoDataGrid.Models.UnitSettings).SubUnit.Item1;
				// Skipping the current row stops the walk on a unit whose sub-unit is itself; a
				// longer cycle of distinct rows ends once a row is reached again.
				unitRow = (row as HierarchicalRowViewModel).SubItems.FirstOrDefault(item => item != unitRow && (item.Model as AutoDataGrid.Models.UnitSettings).Unit.Item1 == unit);
			}
			base.UpdateTypeSetting(row, ref type);
		}
	}
}
