/*
 * Ids of the messages sent through the global MessageHandlerFactory.
 */
namespace BraviLio.Common.WPF.Core.Handler
{
    /// <summary>
    /// Callbacks receive these ids as int, so each value is its position from zero; inserting or
    /// reordering members changes the numbers every handler is given.
    /// </summary>
    public enum eMessageID
    {
        OpenOrSaveAboutToolBlockTabPage,
        CloseAboutToolBlockTabPage,
        RenameTabPage,
        ImageViewer,
        SwitchLanguage,
        OnOperatePins,
        RefreshShowingImage,
        OnToggleGraphicsOverlay,
        OnToolStatusChanged,
        RefreshTreeView,
        AddTreeViewPin,
        DeleteTreeViewPin,
        RemoveTreeViewPinLink,
        FLUSH_TOOL_ADDTIONALOPTION_IS_DIRTY,
    }
}
