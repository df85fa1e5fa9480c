/*
 * Keeps one outline component per visual object and mirrors the non-page objects into an
 * observable list that UI can bind to. Creating a component for an object that already has one
 * returns the existing component, and destroying removes the object from both the map and the
 * list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    public class BasaltOutlineSystem : ISystem
    {
        private Dictionary<VisualObject, BasaltOutlineComponent> components = new Dictionary<VisualObject, BasaltOutlineComponent>();

        public ObservableCollection<VisualObject> OutlineObjects = new ObservableCollection<VisualObject>();

        public IComponent CreateComponent(IObject obj) {
            if (obj is not VisualObject visualObj) return null;

            var component = GetComponent(visualObj);
            if (component != null) return component;

            component = new BasaltOutlineComponent(this, obj as VisualObject);
            this.components[visualObj] = component;

            // Page objects still get a component but stay out of the outline list.
            if (!typeof(System.Windows.Controls.Page).IsAssignableFrom(visualObj.ComponentType)) {
                OutlineObjects.Add(visualObj);
            }

            return component;
        }

        public void DestroyComponent(IObject obj) {
            if (obj is not VisualObject visualObj) return;
            if (!this.components.TryGetValue(visualObj, out var component)) {
                return;
            }

            this.components.Remove(visualObj);
            OutlineObjects.Remove(visualObj);
        }

        /// <summary>
        /// A non-visual object becomes null through the cast, so this overload returns null for it.
        /// </summary>
        public IComponent GetComponent(IObject obj) {
            return GetComponent(obj as VisualObject);
        }

        public BasaltOutlineComponent GetComponent(VisualObject obj) {
            if (obj is null) return null;

            this.components.TryGetValue(obj, out var component);
            return component;
        }
    }
}
