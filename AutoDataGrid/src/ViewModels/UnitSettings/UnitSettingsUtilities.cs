/*
 * Declares a callback that assigns a unit string to an integer unit type.
 */
using System.Windows;

using AutoDataGrid.Models;
using AutoDataGrid.Models.Tuple;
using Interfaces;

namespace AutoDataGrid.ViewModels.UnitSettings
{
	public delegate void UnitTypeSetUnit(int type, string unit);
}
