/*
 * Keeps one VisualComponent per VisualObject, building it lazily from a framework element made by
 * the context's factory and caching it in a dictionary. Objects of any other type get null or no
 * effect. GetComponent finds only what CreateComponent has cached, and DestroyComponent unlinks
 * the element and drops the cache entry.
 */
using System.Collections.Generic;
using System.Windows;
using BraviLio.Common.WPF.Editor.VisualDesigner.Attributes;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Components
{
    [System(typeof(VisualComponent))]
    public class VisualSystem : DesignerSystem
    {
        /// <summary>
        /// An entry is present only while its element carries the component link set in
        /// CreateComponent.
        /// </summary>
        private Dictionary<VisualObject, VisualComponent> components = new Dictionary<VisualObject, VisualComponent>();

        public VisualSystem(DesignerContext context)
        {
            this.Context = context;
        }

        public override IComponent? CreateComponent(IObject obj)
        {
            if (obj is not VisualObject visualObject)
                return null;

            // Repeat calls for the same object return the cached component rather than building a
            // second element.
            if (components.TryGetValue(visualObject, out var component))
                return component;

            var element = Context.FrameworkElementFactory.CreateFrameworkElement(visualObject.ComponentType);

            // The factory gave no element, so nothing is cached and a later call will try again.
            if (element == null)
                return null;

            component = new VisualComponent(this, visualObject, element);

            components.Add(visualObject, component);
            VisualObjectHelper.SetVisualComponent(element, component);

            return component;
        }

        public override void DestroyComponent(IObject obj)
        {
            if (obj is not VisualObject visualObject)
                return;

            if (!components.TryGetValue(visualObject, out var component))
                return;

            VisualObjectHelper.ClearVisualComponent(component.Element);

            components.Remove(visualObject);
        }

        public override IComponent? GetComponent(IObject obj)
        {
            if (obj is not VisualObject visualObject)
                return null;

            components.TryGetValue(visualObject, out var component);

            return component;
        }
    }
}
