/*
 * Looks up a WPF dependency property by reflection: it finds the public static field named after
 * the property plus "Property", searching base classes too.
 */
using System;
using System.Reflection;
using System.Windows;

namespace BraviLio.Common.WPF.Editor.VisualDesigner.Utilities {
    public static class DPUtils {
        public static DependencyProperty GetDependencyProperty(Type type, string propertyName) {
            var field = Array.Find(
                type.GetTypeInfo().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy),
                x => x.Name == propertyName + "Property" && x.IsStatic);

            // The result is null when no such field exists.
            return (DependencyProperty)field?.GetValue(null);
        }
    }
}
