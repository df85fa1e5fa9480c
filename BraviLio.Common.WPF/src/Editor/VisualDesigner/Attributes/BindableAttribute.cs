/*
 * Marker attribute with no data, usable only on properties.
 */
using System;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class BindableAttribute : Attribute
    {
        public BindableAttribute()
        {
        }
    }
}
