/*
 * Contracts of the message handler: an object with an id, the callback that receives a message id
 * with its payload, and the delegate a MessageCallback wraps.
 */
namespace BraviLio.Common.WPF.Core.Handler
{
    /// <summary>
    /// id is the message id as int, parameter the payload the sender passed.
    /// </summary>
    public delegate void OnNotifyMessage(int id, object parameter);

    public interface IIDObj
    {
        int GetId();
    }

    public interface IMessageCallback : IIDObj
    {
        void OnNotifyMessage(int id, object parameter);

        void OnReleaseRes();
    }
}
