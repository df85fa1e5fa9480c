/*
 * Designer model for the result control. Its binding source name comes from the binding stored
 * under "Tool", and is an empty string when that binding is missing or has no name.
 */
using System;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Resources.Control;


namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    [Serializable]
    public class ResultControlVisualModel : BasaltVisualModel
    {
        public ResultControlVisualModel( Type componentType ) : base( componentType )
        {
        }
        public ResultControlVisualModel() : base( typeof( ResultControl ) )
        {

        }

        public override string GetBindingSourceName()
        {
            if ( PropertyBindings != null )
            {
                // On a miss propertyBinding is left null, and the next check turns that into the
                // empty-string result.
                PropertyBindings.TryGetValue( "Tool", out var propertyBinding );
                if ( propertyBinding != null && !string.IsNullOrEmpty( propertyBinding.Name ) )
                {
                    return propertyBinding.Name;
                }
            }
            return string.Empty;
        }


    }
}
