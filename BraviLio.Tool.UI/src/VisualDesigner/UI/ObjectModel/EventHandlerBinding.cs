/*
 * Serializable pair that names a control event and the handler it should call, such as the Click
 * to RunTask entry added by the button model.
 */
using System;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    [Serializable]
    public class EventHandlerBinding : IEventHandlerBinding
    {
        public string EventName { get; set; }
        public string HandlerName { get; set; }

        public EventHandlerBinding( string eventName, string handlerName)
        {
            EventName = eventName;
            HandlerName = handlerName;
        }
    }
}
