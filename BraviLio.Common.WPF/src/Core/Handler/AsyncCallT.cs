/*
 * Asynchronous call object built by AsyncCall.Create: it keeps the handler for data of type T
 * together with the parallelism, the per-task item limit and the task scheduler it was made with.
 */
using System;
using System.Threading.Tasks;

namespace BraviLio.Common.WPF.Core.Handler
{
    public class AsyncCall<T>
    {
        private readonly Action<T> _actionHandler;
        private readonly Func<T, Task> _functionHandler;
        private readonly int _maxDegreeOfParallelism;
        private readonly int _maxItemsPerTask;
        private readonly TaskScheduler _scheduler;

        public AsyncCall(Action<T> actionHandler, int maxDegreeOfParallelism, int maxItemsPerTask, TaskScheduler scheduler)
        {
            _actionHandler = actionHandler;
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
            _maxItemsPerTask = maxItemsPerTask;
            _scheduler = scheduler ?? TaskScheduler.Default;
        }

        public AsyncCall(Func<T, Task> functionHandler, int maxDegreeOfParallelism, TaskScheduler scheduler)
        {
            _functionHandler = functionHandler;
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
            _maxItemsPerTask = int.MaxValue;
            _scheduler = scheduler ?? TaskScheduler.Default;
        }
    }
}
