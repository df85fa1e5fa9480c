/*
 * Data context of RunInfoControl.
 */
namespace BraviLio.Common.WPF.Core.Base;

public class RunInfoModel : ObservableObject
{
}
