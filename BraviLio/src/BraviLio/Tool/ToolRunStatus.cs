/*
 * The outcome of a tool run, holding result, message and times. ToolBlock fills RunTime in
 * milliseconds and sums it over its children.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class ToolRunStatus
    {
        public string? Message { set; get; }

        public long RunTime { set; get; }

        public long AllTime { set; get; }

        public RunResult Result { set; get; }

        public ToolRunStatus()
        {
        }
    }
}
