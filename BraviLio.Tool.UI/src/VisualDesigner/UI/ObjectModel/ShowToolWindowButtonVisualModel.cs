/*
 * Designer model for the tool window button. On top of the Text-to-Content binding it inherits, it
 * manages a property binding stored under "Tool", which callers can check for, remove, or read the
 * source name of. The default text is "ShowToolWindowButton".
 */
using System;
using System.Collections.Generic;
using BraviLio.Tool.UI.VisualDesigner.UI.Controls;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    /// <summary>
    /// <see cref="ContentControlVisualModel"/>의 전용 확장 클래서
    /// </summary>
    [Serializable]
    public class ShowToolWindowButtonVisualModel : ContentControlVisualModel
    {
        public ShowToolWindowButtonVisualModel() : this(typeof( ShowToolWindowButton ) )
        {
        }
        /// <summary>
        /// <see cref="ShowToolWindowButtonVisualModel"/>의 새 인스턴스를 초기화합니다.
        /// </summary>
        public ShowToolWindowButtonVisualModel(Type type) : base( type )
        {
            // Replaces the "ContentControl" default set by the base, so this is the text the
            // placed button shows until it is edited.
            Text = "ShowToolWindowButton";
        }

        /// <summary>
        /// False both when there is no Tool binding and when there is no binding collection at all.
        /// </summary>
        public bool EnsureToolPropertyBinding()
        {
            if ( PropertyBindings != null )
            {
                if ( PropertyBindings.ContainsKey( "Tool" ) )
                {
                    return true;
                }
            }
            return false;
        }

        public void RemoveToolPropertyBinding()
        {
            if ( PropertyBindings != null )
            {
                PropertyBindings.Remove( "Tool" );
            }
        }

        public override string GetBindingSourceName()
        {
            if ( PropertyBindings != null )
            {
                //받아오는 Bindings가 Null이면 안됨.
                PropertyBindings.TryGetValue( "Tool", out var propertyBinding );
                // An entry with an empty name counts as unbound, and the method then returns an
                // empty string.
                if ( propertyBinding != null && !string.IsNullOrEmpty( propertyBinding.Name ) )
                {
                    return propertyBinding.Name;
                }
            }
            return string.Empty;
        }
    }
}
