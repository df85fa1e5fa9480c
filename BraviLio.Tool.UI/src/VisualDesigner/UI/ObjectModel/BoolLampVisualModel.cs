/*
 * Designer model for the bool lamp. The parameterless constructor targets BoolLampControl, and
 * GetBindingSourceName reports the source name of the binding on the lamp's Flag property.
 */
using System;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Tool.UI.VisualDesigner.UI.Controls;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    [Serializable]
    public class BoolLampVisualModel : BasaltVisualModel
    {
        public BoolLampVisualModel( Type componentType ) : base( componentType )
        {

        }
        public BoolLampVisualModel() : this( typeof( BoolLampControl ) )
        {

        }

        public override string GetBindingSourceName()
        {
            if ( PropertyBindings != null )
            {
                //받아오는 Bindings가 Null이면 안됨.
                PropertyBindings.TryGetValue( "Flag", out var propertyBinding );
                // Returns an empty string, never null, when there is no binding collection, no
                // Flag entry, or an entry without a name.
                if ( propertyBinding != null && !string.IsNullOrEmpty( propertyBinding.Name ) )
                {
                    return propertyBinding.Name;
                }
            }
            return string.Empty;
        }
    }
}
