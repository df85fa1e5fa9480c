/*
 * Outline component that only pairs a visual object with the outline system that created it; its
 * create and destroy hooks do nothing, because the system keeps the outline list itself.
 */
using System;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    public class BasaltOutlineComponent : IComponent
    {
        ISystem IComponent.System => this.System;
        IObject IComponent.Object => this.Object;
        public BasaltOutlineSystem System { get; init; }
        public VisualObject Object { get; init; }

        public BasaltOutlineComponent(BasaltOutlineSystem system, VisualObject obj) {
            this.System = system;
            this.Object = obj;
        }

        public void OnCreate() {
        }

        public void OnDestroy() {
        }
    }
}
