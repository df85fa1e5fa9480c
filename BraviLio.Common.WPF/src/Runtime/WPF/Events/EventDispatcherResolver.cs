/*
 * Name-keyed registry of event dispatchers that VisionControl queries by handler name; registering
 * a name again replaces the earlier dispatcher.
 */
namespace BraviLio.Common.WPF.Runtime.WPF.Events
{
    using System.Collections.Generic;

    public class EventDispatcherResolver : IEventDispatcherResolver
    {
        private Dictionary<string, IEventDispatcher> dispatchers = new Dictionary<string, IEventDispatcher>();

        public IReadOnlyDictionary<string, IEventDispatcher> Dispatchers => dispatchers;

        public void Register(string name, IEventDispatcher dispatcher)
        {
            dispatchers[name] = dispatcher;
        }

        /// <summary>
        /// Returns null for an unknown name, which makes VisionControl leave that handler unwired.
        /// </summary>
        public IEventDispatcher Get(string name)
        {
            if(dispatchers.TryGetValue(name, out var dispatcher))
                return dispatcher;
            return null;
        }

        public IEventDispatcher ResolveDispatcher(string name)
        {
            return Get(name);
        }
    }
}
