/*
 * Forwards routed events to named dispatchers. EventDispatcherBinding records which event on which
 * element should go to which handler name. Once VisionControl assigns a resolved dispatcher,
 * HandleEvent passes each raised event on to it.
 */
using System.Reflection;
using System.Windows;

namespace BraviLio.Common.WPF.Runtime.WPF.Events
{
    public abstract class EventDispatcher : IEventDispatcher
    {
        public abstract void Dispatch(object sender, RoutedEventArgs e);
    }

    public class EventDispatcherBinding
    {
        private UIElement targetObject;
        private EventInfo eventInfo;
        private string handlerName;

        public IEventDispatcher EventDispatcher { get; set; }


        public UIElement TargetObject => targetObject;

        public EventInfo EventInfo => eventInfo;

        public string HandlerName => handlerName;

        public EventDispatcherBinding(UIElement targetObject, EventInfo eventInfo, string handlerName)
        {
            this.targetObject = targetObject;
            this.eventInfo = eventInfo;
            this.handlerName = handlerName;
        }

        /// <summary>
        /// Does nothing while EventDispatcher is unset.
        /// </summary>
        public void HandleEvent(object sender, RoutedEventArgs e)
        {
            EventDispatcher?.Dispatch(sender, e);
        }
    }
}
