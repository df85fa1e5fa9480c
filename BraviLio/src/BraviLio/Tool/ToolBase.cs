/*
 * Shared run logic for tools. Run and RunAsync both time the subclass's InternalRun or
 * InternalRunAsync, turn any exception into a failed status, and finish in Complete. Complete
 * stores the status with the measured time, toggles DataUpdatedFlag and raises RunCompleted, so
 * listeners hear about failed runs as well as successful ones.
 */
using System.ComponentModel;
using System.Diagnostics;
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 所有工具的基类：名称、引脚、运行状态与计时
    /// </summary>
    [Serializable]
    public abstract class ToolBase : ITool, IDisposable
    {
        private ToolRunStatus _runStatus = new ToolRunStatus();

        /// <summary>
        /// The event's backing field is not serialized, so subscribers are not saved with a tool
        /// and a deserialized tool starts with none.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler? RunCompleted;

        protected ToolBase(string? name = null)
        {
            Name = name ?? GetType().Name;
        }

        public string Name { get; set; }

        [Browsable(false)] public string Identity { get; } = Guid.NewGuid().ToString();

        public bool Enabled { get; set; } = true;

        [Browsable(false)] public bool DataUpdatedFlag { get; set; }

        [Browsable(false)] public List<ToolPin> InputPins { get; } = new List<ToolPin>();

        [Browsable(false)] public List<ToolPin> OutputPins { get; } = new List<ToolPin>();

        [Browsable(false)]
        public ToolRunStatus RunStatus
        {
            get => _runStatus;
            // Assigning null stores an empty status instead, so readers of RunStatus do not get
            // null from this setter.
            protected set => _runStatus = value ?? new ToolRunStatus();
        }

        protected virtual ToolRunStatus InternalRun()
        {
            return new ToolRunStatus { Result = RunResult.Success };
        }

        protected virtual Task<ToolRunStatus> InternalRunAsync(CancellationToken cancellationToken = default)
        {
            // The default async path runs the synchronous InternalRun on the thread pool; the
            // token only prevents the start when it is already cancelled and does not stop a
            // running InternalRun.
            return Task.Run(InternalRun, cancellationToken);
        }

        public void Run()
        {
            var s = Stopwatch.StartNew();
            ToolRunStatus status;
            try
            {
                status = InternalRun();
            }
            catch (Exception ex)
            {
                // A VisionException message carries its status, as "<Msg> code: <Status>"; other
                // exceptions contribute only their Message.
                status = new ToolRunStatus { Result = RunResult.Failure, Message = ex is VisionException v ? $"{v.Msg} code: {v.Status}" : ex.Message };
            }
            Complete(status, s);
        }

        public async Task RunAsync(CancellationToken cancellationToken = default)
        {
            var s = Stopwatch.StartNew();
            ToolRunStatus status;
            try
            {
                // Cancellation surfaces here as an exception and is reported as a failed status
                // rather than rethrown.
                status = await InternalRunAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                status = new ToolRunStatus { Result = RunResult.Failure, Message = ex is VisionException v ? $"{v.Msg} code: {v.Status}" : ex.Message };
            }
            Complete(status, s);
        }

        private void Complete(ToolRunStatus status, Stopwatch s)
        {
            s.Stop();
            // Only Message and Result come from the subclass status; RunTime and AllTime both get
            // the measured milliseconds, which include exception handling.
            RunStatus = new ToolRunStatus { Message = status.Message, Result = status.Result, RunTime = s.ElapsedMilliseconds, AllTime = s.ElapsedMilliseconds };
            (this as ToolBlock)?.CalibrateRunTime();
            // Toggled rather than set, so the value means nothing by itself; observers react to
            // each change.
            DataUpdatedFlag = !DataUpdatedFlag;
            // Raised last, so handlers see the final RunStatus and flag.
            RunCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
