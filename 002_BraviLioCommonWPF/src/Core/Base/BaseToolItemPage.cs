/*
 * Base of the view models behind a tool's settings page; each derived page keeps its own tool
 * and commands.
 */
namespace BraviLio.Common.WPF.Core.Base;

public abstract class BaseToolItemPage : ObservableObject
{
}
