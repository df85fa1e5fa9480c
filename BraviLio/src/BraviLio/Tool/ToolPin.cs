/*
 * A tool pin: Path can only be set at creation and serves as the property key, while Name can
 * change.
 */
using BraviLio.Core;

namespace BraviLio.Tool
{
    [Serializable]
    public class ToolPin
    {
        public string Path { init; get; }

        public string Name { set; get; }

        public ToolPin(string name, string path)
        {
            Name = name;
            Path = path;
        }
    }
}
