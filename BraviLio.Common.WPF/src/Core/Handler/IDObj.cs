/*
 * Gives objects process-wide sequential integer ids, and wraps a notification delegate as a
 * message callback that carries such an id.
 */
namespace BraviLio.Common.WPF.Core.Handler
{
    /// <summary>
    /// an object with a unique sequence id.
    /// </summary>
    public class IDObj : IIDObj
    {
        private int _id;

        /// <summary>
        /// create a unique sequence object
        /// </summary>
        public IDObj()
        {
            lock (sLock)
            {
                // The lock gives concurrent constructors distinct ids 0, 1, 2 and so on; after
                // int.MaxValue the unchecked increment wraps to int.MinValue.
                _id = sID++;
            }
        }

        public int GetId()
        {
            return _id;
        }

        private static int sID = 0;

        private static object sLock = new object();
    }

    public class MessageCallback : IMessageCallback, IIDObj
    {
        public OnNotifyMessage OnNotify;
        private IDObj _idObj = new IDObj();

        public MessageCallback(OnNotifyMessage onNotify)
        {
            OnNotify = onNotify;
        }
        public void OnNotifyMessage(int id, object parameter)
        {
            OnNotify?.Invoke(id, parameter);
        }

        public int GetId()
        {
            return _idObj.GetId();
        }
        public void OnReleaseRes()
        {
            // After release, OnNotifyMessage does nothing because the delegate is null.
            OnNotify = null;
        }

    }
}
