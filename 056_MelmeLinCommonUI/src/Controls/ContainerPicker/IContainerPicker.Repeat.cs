/*
 * A picker that exposes its selected path and raises an event on selection.
 */
namespace MelmeLin.Common.UI.Controls.ContainerPicker
{
	public delegate void PathSelectedDelegate(string path);

	public interface IContainerPicker
	{
		event PathSelectedDelegate PathSelected;

		string SelectedPath { get; }
	}
}
