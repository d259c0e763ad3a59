/*
 * Declares the kinds of automatic tab: Default, Grid or List.
 */
using System.Collections.Generic;

namespace AutoDataGrid.ViewModels.Management.AutoTabs
{
	public enum TabType
	{
		Default,
		Grid,
		List
	}
}
