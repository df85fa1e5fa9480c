/*
 * Base of tool-page view models that keep their own commands; only the property store of
 * ObservableObject is shared.
 */
namespace BraviLio.Common.WPF.Core.Base;

public abstract class BaseToolItemPage : ObservableObject
{
}
