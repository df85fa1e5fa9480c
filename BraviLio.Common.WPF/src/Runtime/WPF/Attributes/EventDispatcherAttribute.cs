/*
 * Marker attribute with no data; lacking AttributeUsage, it applies to any target.
 */
using System;
using BraviLio.Common.WPF.Runtime.WPF.Events;

namespace BraviLio.Common.WPF.Runtime.WPF.Attributes
{
    public class EventDispatcherAttribute : Attribute
    {
        public EventDispatcherAttribute()
        {
            
        }
    }
}
