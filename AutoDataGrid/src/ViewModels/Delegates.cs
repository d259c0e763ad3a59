/*
 * Declares the callback delegate types the grid view models use: change and update notifications,
 * yes/no checks for deleting a record or showing a collection, hooks that build collection windows
 * or configure a grid, and adjusters for file names and extensions.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Interfaces;

namespace AutoDataGrid.ViewModels
{
	public delegate void AnyChangeNotification();
	public delegate bool CanDeleteRecordFunction();
	public delegate bool CanShowCollection();
	public delegate void CollectionChangeSpecialAction(RowViewModel newRow);
	public delegate Window CollectionWindow(DataGridViewModel dataGrid, ParameterCollectionViewModel collection);
	public delegate string FileExtensionModifier(string defaultExtension);
	/// <summary>
	/// The file name is passed by ref so a handler can replace it in place.
	/// </summary>
	public delegate void FileNameFill(ref string fileName);
	public delegate bool ModelChange(RowViewModel row);
	public delegate bool ModelChangeRange(IEnumerable<RowViewModel> rows);
	public delegate void ModelUpdate();
	/// <summary>
	/// Matches the parameter list of ModelUpdateFunction, so that override can be bound to it.
	/// </summary>
	public delegate void ModelUpdateInner(RowViewModel row, string name, bool updateName, BindingFlags flags);
	public delegate void OpenFileAction();
	public delegate void SetCollectionConfig(DataGridViewModel grid);
	public delegate void SpecialNotification(ParameterViewModel param);
}
