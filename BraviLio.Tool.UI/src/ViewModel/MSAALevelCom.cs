/*
 * Pairs an MSAA level with its description text, both held as settable properties.
 */
using HelixToolkit.SharpDX.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class MSAALevelCom
    {
        public MSAALevel Level { get; set; }
        public string Description { get; set; }

        public MSAALevelCom(MSAALevel level, string description)
        {
            this.Level = level;
            this.Description = description;
        }
    }
}
