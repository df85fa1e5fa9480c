/*
 * Registers BasaltOutlineSystem as the system for BasaltOutlineComponent in the given context,
 * while unregistering leaves the context unchanged.
 */
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    public class BasaltComponentSystemFactory: ComonentSystemFactory
    {
        public override void RegisterSystems(IContext ctx)
        {
            ctx.RegisterSystem<BasaltOutlineComponent, BasaltOutlineSystem>();
        }

        public override void UnregisterSystems(IContext ctx)
        {

        }
    }
}
