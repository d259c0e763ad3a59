using System.Windows.Media;

namespace Interfaces
{
	/// <summary>
	/// Menu entry of a selectable view model: its text, image and state.
	/// </summary>
	public interface IMenuConfig
	{
		string DisplayName { get; }
		ImageSource MenuImage { get; }
		bool Enabled { get; }
		bool Visible { get; }
		bool ShowName { get; }
	}
}
