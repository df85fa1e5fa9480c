/*
 * Links a property path on one tool to a path on another; each TransferData call reads the source
 * value through PropertyHolder and writes it to the destination, in one direction only.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    /// <summary>
    /// 引脚连线：把源工具引脚的值传给目标工具引脚
    /// </summary>
    [Serializable]
    public class ToolConnection
    {
        public ToolConnection(ITool source, string sourcePath, ITool destination, string destinationPath)
        {
            Source = source;
            SourcePath = sourcePath;
            Destination = destination;
            DestinationPath = destinationPath;
        }

        public ITool Source { get; }

        public string SourcePath { get; }

        public ITool Destination { get; }

        public string DestinationPath { get; }

        public void TransferData()
        {
            new PropertyHolder(Destination, DestinationPath).Value = new PropertyHolder(Source, SourcePath).Value;
        }
    }
}
