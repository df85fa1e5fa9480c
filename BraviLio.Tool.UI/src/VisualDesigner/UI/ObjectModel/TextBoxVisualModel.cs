/*
 * Designer model for a text box. It keeps the base content binding and also binds Text two-way to
 * the TextBox's Text property. Its binding helpers work with the "Text" key instead of "Content".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;


namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    /// <summary>
    /// <see cref="ContentControlVisualModel"/>의 전용 확장 클래서
    /// </summary>
    [Serializable]
    public class TextBoxVisualModel : ContentControlVisualModel
    {
        public TextBoxVisualModel() : this(typeof( TextBox ) )
        {
        }
        /// <summary>
        /// <see cref="TextBoxVisualModel"/>의 새 인스턴스를 초기화합니다.
        /// </summary>
        public TextBoxVisualModel(Type type) : base( type )
        {
            // Replaces the inherited default text.
            Text = "TextBox";
        }

        /// <summary>
        /// Text 프로퍼티를 TextBox의 Text에 바인딩
        /// </summary>
        /// <param name="component"><see cref="VisualComponent"/></param>
        public override void Binding( VisualComponent component )
        {
            // The base binding runs first. The TextBox.Text binding then copies typed text back
            // into this model's Text; because no update trigger is set, this happens when the box
            // loses focus.
            base.Binding( component );
            Binding bindingText = new Binding
            {
                Source = this,
                Path = new PropertyPath( "Text" ),
                Mode = BindingMode.TwoWay
            };
            component.Element.SetBinding( TextBox.TextProperty, bindingText );
        }

        /// <summary>
        /// Checks only the "Text" key, so a binding stored under "Content" is not reported here.
        /// </summary>
        public bool EnsureTextPropertyBinding()
        {
            if( PropertyBindings != null )
            {
                if( PropertyBindings.ContainsKey( "Text" ) )
                {
                    return true;
                }
            }
            return false;
        }

        public override string GetBindingSourceName()
        {
            if ( PropertyBindings != null )
            {
                //받아오는 Bindings가 Null이면 안됨.
                PropertyBindings.TryGetValue( "Text", out var propertyBinding );
                // Returns the name of the Text binding, or an empty string when it is missing or
                // has no name.
                if ( propertyBinding != null && !string.IsNullOrEmpty( propertyBinding.Name ) )
                {
                    return propertyBinding.Name;
                }
            }
            return string.Empty;
        }

        public void RemoveTextPropertyBinding()
        {
            if( PropertyBindings != null )
            {
                PropertyBindings.Remove( "Text" );
            }
        }
        /// <summary>
        /// Passes the call straight to the base unbinding.
        /// </summary>
        public override void Unbinding( VisualComponent component )
        {
            base.Unbinding( component );
        }

    }
}
