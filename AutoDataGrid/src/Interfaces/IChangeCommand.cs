/*
 * Declares a contract pairing a settable change-content command with read-only button text.
 */
using AutoDataGrid.ViewModels;

namespace Interfaces
{
	interface IChangeCommand
	{
		CommandHelper ChangeContentCommand { get; set; }
		string ButtonName { get; }
		string ButtonDescription { get; }
	}
}
