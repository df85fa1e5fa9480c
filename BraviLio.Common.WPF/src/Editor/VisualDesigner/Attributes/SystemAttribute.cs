/*
 * Class-level attribute, at most one per class, holding the component Type given to its
 * constructor and fixed afterwards by init.
 */
using System;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SystemAttribute : Attribute
    {
        public Type ComponentType { get; init; }

        public SystemAttribute(Type componentType)
        {
            this.ComponentType = componentType;
        }
    }
}
