/*
 * Designer model for the image display control. GetBindingSourceName returns the name of the
 * binding stored under "Source", or an empty string when that binding is missing or has no name.
 */
using System;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Resources.Control;


namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    [Serializable]
    public class ImageDisplayControlVisualModel : BasaltVisualModel
    {
        public ImageDisplayControlVisualModel( Type componentType ) : base( componentType )
        {
        }
        /// <summary>
        /// Calls the base directly with ImageDisplayControl as the component type.
        /// </summary>
        public ImageDisplayControlVisualModel() : base( typeof( ImageDisplayControl ) )
        {
            
        }

        public override string GetBindingSourceName()
        {
            if ( PropertyBindings != null )
            {
                //받아오는 Bindings가 Null이면 안됨.
                PropertyBindings.TryGetValue( "Source", out var propertyBinding );
                if ( propertyBinding != null && !string.IsNullOrEmpty( propertyBinding.Name ) )
                {
                    return propertyBinding.Name;
                }
            }
            return string.Empty;
        }
    }
}
