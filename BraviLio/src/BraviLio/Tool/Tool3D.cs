/*
 * An abstract base for 3D tools that only forwards the optional name to ToolBase.
 */
namespace BraviLio.Tool
{
    [Serializable]
    public abstract class Tool3D : ToolBase
    {
        public Tool3D(string? name = null) : base(name)
        {
        }
    }
}
