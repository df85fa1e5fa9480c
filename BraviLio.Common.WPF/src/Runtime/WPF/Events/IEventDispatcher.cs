/*
 * A dispatcher handles an element event raised in the built HMI; a resolver finds a dispatcher by
 * the handler name stored in the designer.
 */
using System.Windows;

namespace BraviLio.Common.WPF.Runtime.WPF.Events
{
    public interface IEventDispatcher
    {
        void Dispatch(object sender, RoutedEventArgs e);
    }

    public interface IEventDispatcherResolver
    {
        IEventDispatcher ResolveDispatcher(string name);
    }
}
