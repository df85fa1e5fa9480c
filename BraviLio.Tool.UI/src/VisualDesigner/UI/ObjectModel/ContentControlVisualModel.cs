/*
 * Base designer model for controls that show content. It keeps an editable Text value and, when a
 * component is bound, binds that value two-way to the element's Content. It also has helpers to
 * check for, read and remove a property binding stored under "Content". The button, text box,
 * label and tool window button models derive from it and change the default text or the target
 * property.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using System.Windows;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using System.Windows.Data;
using BraviLio.Core;
using SharpDX;
using System.Windows.Markup;
using BraviLio.Common.WPF;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    /// <summary>
    /// 사용자 제어 컨트롤과 관련된 VisualModel
    /// </summary>
    [Serializable]
    public class ContentControlVisualModel : BasaltVisualModel
    {
        #region [Members]
        /// <summary>
        /// Text프로퍼티
        /// </summary>
        private string text = "ContentControl";
        /// <summary>
        /// Enable 프로퍼티
        /// </summary>
        private bool isEnable = true;

        #endregion

        #region [Constructors]

        /// <summary>
        /// Lets subclasses choose the WPF control type; the field initializer already gives every
        /// instance the text "ContentControl".
        /// </summary>
        public ContentControlVisualModel( Type componentType ) : base( componentType )
        {
        }
        /// <summary>
        /// <see cref="ContentControlVisualModel"/>의 새 인스턴스를 초기화합니다.
        /// </summary>
        public ContentControlVisualModel() :
            this( typeof( ContentControl ) )
        {
            //Default Text 설정
            Text = "ContentControl";
        }
        #endregion

        /// <summary>
        /// Text 프로퍼티를 컨트롤의 Content에 바인딩
        /// </summary>
        /// <param name="component"><see cref="VisualComponent"/></param>
        public override void Binding( VisualComponent component )
        {
            // The base binding runs first, and then Content is bound to Text. Because the binding
            // is two-way, a change to the element's Content flows back into Text.
            base.Binding( component );
            Binding bindingText = new Binding
            {
                Source = this,
                Path = new PropertyPath( "Text" ),
                Mode = BindingMode.TwoWay
            };
            component.Element.SetBinding( ContentControl.ContentProperty, bindingText );
        }

        /// <summary>
        /// True only when a binding is stored under the "Content" key; false also when there is no
        /// binding collection.
        /// </summary>
        public bool EnsureContentPropertyBinding()
        {
            if( PropertyBindings != null )
            {
                if( PropertyBindings.ContainsKey( "Content" ) )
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
                PropertyBindings.TryGetValue( "Content", out var propertyBinding );
                // Returns an empty string, not null, when there is no usable name for the Content
                // binding.
                if ( propertyBinding != null && !string.IsNullOrEmpty( propertyBinding.Name ) )
                {
                    return propertyBinding.Name;
                }
            }
            return string.Empty;
        }

        public void RemoveContentPropertyBinding()
        {
            if( PropertyBindings != null )
            {
                PropertyBindings.Remove( "Content" );
            }
        }
        /// <summary>
        /// Passes the call straight to the base unbinding.
        /// </summary>
        public override void Unbinding( VisualComponent component )
        {
            base.Unbinding( component );
        }
        #region [Properties]
        /// <summary>
        /// Text 프로퍼티
        /// </summary>
        public string Text
        {
            get => text;
            set
            {
                // Goes through SetProperty so the Content binding set up in Binding can pick up
                // the new text.
                SetProperty( ref text, value );
            }
        }

        /// <summary>
        /// Enable 프로퍼티
        /// </summary>
        public bool IsEnable
        {
            get => isEnable;
            set
            {
                SetProperty( ref isEnable, value );
            }
        }
        #endregion
    }
}
