/*
 * Declares a four-value sample enum whose first member, DefaultValue, is the zero default.
 */
using System.ComponentModel;
using System.Resources;

using AutoDataGrid.ViewModels;
using AutoDataGrid.Models;
using AutoDataGrid.Models.Tuple;
using Interfaces;

namespace AutoDataGrid.ExampleData
{
	public enum SampleEnum
	{
		DefaultValue,
		Value1,
		Value2,
		Value3
	}
}
