/*
 * Declares no members beyond those ObservableObject provides.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
	public class BlobToolResultInfoViewModel : ObservableObject
	{

	}
}
