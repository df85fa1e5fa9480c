/*
 * Designer model for the point cloud display. GetBindingSourceName returns the name of the binding
 * stored under "PointCloud", or an empty string when there is no such binding or it has no name.
 */
using System;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Tool.UI.VisualDesigner.UI.Controls;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    [Serializable]
    public class PointCloudDisplayControlVisualModel : BasaltVisualModel
    {
        public PointCloudDisplayControlVisualModel( Type componentType ) : base( componentType )
        {

        }
        /// <summary>
        /// The parameterless form targets PointCloudDisplayControl, whose PointCloud property is
        /// the key the lookup below uses.
        /// </summary>
        public PointCloudDisplayControlVisualModel() : base( typeof( PointCloudDisplayControl ) )
        {

        }

        public override string GetBindingSourceName()
        {
            if ( PropertyBindings != null )
            {
                //받아오는 Bindings가 Null이면 안됨.
                PropertyBindings.TryGetValue( "PointCloud", out var propertyBinding );
                if ( propertyBinding != null && !string.IsNullOrEmpty( propertyBinding.Name ) )
                {
                    return propertyBinding.Name;
                }
            }
            return string.Empty;
        }
    }
}
