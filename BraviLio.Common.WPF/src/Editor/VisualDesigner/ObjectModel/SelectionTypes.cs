/*
 * How a selection request changes the selected objects: None leaves them, Select and FullSelect
 * replace them (FullSelect also gives the designer keyboard focus), Remove deselects the given
 * objects, and Auto toggles them while Ctrl is held and replaces otherwise.
 */
namespace BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

public enum SelectionTypes
{
	None,
	Auto,
	Select,
	FullSelect,
	Remove,
}
