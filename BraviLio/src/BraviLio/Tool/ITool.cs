/*
 * Contract a host uses to drive a tool: name and identity, an enable switch, pin lists, run
 * status, a completion event, and synchronous and cancellable runs.
 */
namespace BraviLio.Tool
{
    /// <summary>
    /// 工具接口，ToolBlock 通过它运行工具、连接引脚
    /// </summary>
    public interface ITool
    {
        string Name { get; set; }

        string Identity { get; }

        bool Enabled { get; set; }

        bool DataUpdatedFlag { get; set; }

        List<ToolPin> InputPins { get; }

        List<ToolPin> OutputPins { get; }

        ToolRunStatus RunStatus { get; }

        event EventHandler? RunCompleted;

        void Run();

        Task RunAsync(CancellationToken cancellationToken = default);
    }
}
