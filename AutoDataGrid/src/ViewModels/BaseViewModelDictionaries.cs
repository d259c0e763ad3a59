/*
 * Declares grid column kinds and a sort Order valued 1, -1, or 0 for none.
 */
using System.Resources;
using Interfaces;
using AutoDataGrid.Models;

namespace AutoDataGrid.ViewModels
{
	public enum ColumnType
	{
		DataColumn,
		ExpanderColumn,
		ObjectNameColumn
	}

	public enum Order
	{
		None = 0,
		Ascending = 1,
		Descending = -1
	}
}
