/*
 * Process-wide message hub. Callbacks register for a message id; SendMessage calls every callback
 * registered for that id, in registration order, on the sender's thread. A callback registered
 * twice for one id is called once. RemoveRegister drops a callback from every id.
 */
using System.Collections.Generic;
using System.Linq;

namespace BraviLio.Common.WPF.Core.Handler
{
    public class MessageHandlerFactory
    {
        private readonly Dictionary<eMessageID, List<IMessageCallback>> _callbacks = new Dictionary<eMessageID, List<IMessageCallback>>();
        private readonly object _lock = new object();

        public void RegisterMessage(eMessageID id, IMessageCallback callback)
        {
            if (callback == null)
                return;
            lock (_lock)
            {
                if (!_callbacks.TryGetValue(id, out var list))
                {
                    list = new List<IMessageCallback>();
                    _callbacks[id] = list;
                }
                if (!list.Any(c => c.GetId() == callback.GetId()))
                    list.Add(callback);
            }
        }

        public void RemoveRegister(IMessageCallback callback)
        {
            if (callback == null)
                return;
            lock (_lock)
            {
                foreach (var list in _callbacks.Values)
                    list.RemoveAll(c => c.GetId() == callback.GetId());
            }
        }

        public void SendMessage(eMessageID id, object parameter)
        {
            IMessageCallback[] targets;
            // A copy, so a callback may register or remove callbacks while it runs.
            lock (_lock)
            {
                if (!_callbacks.TryGetValue(id, out var list))
                    return;
                targets = list.ToArray();
            }
            foreach (var callback in targets)
                callback.OnNotifyMessage((int)id, parameter);
        }
    }
}
