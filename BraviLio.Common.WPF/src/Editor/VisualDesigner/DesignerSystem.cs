/*
 * Base for designer systems whose defaults create and return no component, so DesignerContext
 * skips it in OnCreate and OnDestroy until a subclass overrides these methods.
 */
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner
{
    public abstract class DesignerSystem : ISystem
    {
        public DesignerContext Context { get; set; }

        public virtual IComponent CreateComponent(IObject obj)
        {
            return null;
        }

        public virtual void DestroyComponent(IObject obj)
        {
        }

        public virtual IComponent GetComponent(IObject obj)
        {
            return null;
        }
    }
}
