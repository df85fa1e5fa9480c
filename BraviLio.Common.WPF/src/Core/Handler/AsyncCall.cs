/*
 * Factory that builds AsyncCall<T> objects, which run a handler for data of type T asynchronously.
 * The two overloads differ only in taking a synchronous Action or a Task-returning Func, and each
 * forwards its arguments unchanged to the matching constructor.
 */
using System;
using System.Threading.Tasks;

namespace BraviLio.Common.WPF.Core.Handler
{
    /// <summary>
    /// <para>The factory class which produces asynchronous call object</para>
    /// </summary>
    public static class AsyncCall
    {


        /// <summary>
        /// <para>Create an asynchronous call object. This object can async call given action majorly.</para>
        /// </summary>
        /// <typeparam name="T">the data type sent to actionHandler</typeparam>
        /// <param name="actionHandler">the action would be called</param>
        /// <param name="maxDegreeOfParallelism">max amount of tasks running simutaneously in a period</param>
        /// <param name="maxItemsPerTask">max amount of actions executed every task</param>
        /// <param name="scheduler">the task scheduler use to create running task(default thread pool scheduler)</param>
        /// <returns>a asynchronous call object</returns>
        public static AsyncCall<T> Create<T>(Action<T> actionHandler, int maxDegreeOfParallelism = 1
            , int maxItemsPerTask = System.Int32.MaxValue, TaskScheduler scheduler = null)
        {
            // Defaults: one task at a time, no limit on actions per task, and a null scheduler
            // passed on as is.
            return new AsyncCall<T>(actionHandler, maxDegreeOfParallelism, maxItemsPerTask, scheduler);
        }

        /// <summary>
        /// <para>Create an asynchronous call object. This object can async call given function async majorly.</para>
        /// </summary>
        public static AsyncCall<T> Create<T>(Func<T, Task> functionHandler, int maxDegreeOfParallelism = 1, TaskScheduler scheduler = null)
        {
            // The Func form takes no per-task item limit, so only the parallelism and the
            // scheduler are forwarded.
            return new AsyncCall<T>(functionHandler, maxDegreeOfParallelism, scheduler);
        }

    }


}
