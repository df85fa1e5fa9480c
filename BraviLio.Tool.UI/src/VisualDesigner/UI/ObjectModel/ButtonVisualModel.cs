/*
 * Designer model for a button that runs a tool block. Turning IsRun on switches the Click handler
 * to RunTask and, if none exists yet, binds IsEnabled to the tool block's RunCompleted output.
 * Turning IsContinueRun on switches Click to ContinueRunTask and drops the IsEnabled binding.
 * Setting either flag to false only stores the value and leaves all bindings as they are. The
 * constructor sets the default text and turns IsRun on.
 */
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Windows.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Core;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    //Button 컨트롤과 연관된 VisualModel
    [Serializable]
    public class ButtonVisualModel : ContentControlVisualModel
    {
        #region [Members]
        /// <summary>
        /// ContinueRun 플래그
        /// </summary>
        private bool isContinueRun;

        /// <summary>
        /// Run 플래그
        /// </summary>
        private bool isRun;
        /// <summary>
        /// Put in front of ".RunCompleted" when IsRun builds the IsEnabled binding. It is read only
        /// at that moment, so changing it later does not update a binding that already exists.
        /// </summary>
        private string toolBlockName;

        #endregion

        #region [Constructors]
        /// <summary>
        /// <see cref="ButtonVisualModel"/>의 새 인스턴스를 초기화합니다.
        /// </summary>
        public ButtonVisualModel() : this( typeof( Button ) )
        {
        }
        public ButtonVisualModel( Type type ) : base( type )
        {
            //Default Text 설정
            Text = "Button";
            // Goes through the property setter, so the RunTask click handler and the IsEnabled
            // binding are attempted here, while ToolBlockName is still unset.
            IsRun = true;
            // Sets the field directly and skips the setter, so no ContinueRunTask handler is
            // added.
            isContinueRun = false;
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// IsContinueRun 값 설정
        /// </summary>
        public bool IsContinueRun
        {
            get => isContinueRun;
            set
            {
                //값을 설정.
                SetProperty( ref isContinueRun, value );
                if ( value )
                {
                    // Click 이벤트 핸들러가 등록되어 있으면 제거
                    if ( EventBindings != null )
                    {
                        if ( EventBindings.ContainsKey( "Click" ) )
                        {
                            // Clears any earlier Click handler, such as RunTask, before
                            // ContinueRunTask is added below.
                            EventBindings.Remove( "Click" );
                        }
                    }
                    if( PropertyBindings != null )
                    {
                        if( PropertyBindings.ContainsKey( "IsEnabled" ) )
                        {
                            PropertyBindings.Remove( "IsEnabled" );
                        }
                    }
                    AddEventHandler( new EventHandlerBinding( "Click", "ContinueRunTask" ) );
                }
            }
        }



        /// <summary>
        /// IsRun 값 설정
        /// </summary>
        public bool IsRun
        {
            get => isRun;
            set
            {
                //값을 설정.
                SetProperty( ref isRun, value );
                if ( value )
                {
                    // Bindng이 일치하는 이벤트 핸들러가 등록되면 제거
                    if ( EventBindings != null )
                    {
                        if ( EventBindings.ContainsKey( "Click" ) )
                        {
                            EventBindings.Remove( "Click" );
                        }
                    }
                    //IsEnabled 프로퍼티 바인딩 등록(ToolBlock Run중 Button비활서오하)
                    if( PropertyBindings != null )
                    {
                        // The binding is added only when none exists, so an IsEnabled binding that
                        // is already there is kept, even one built from an earlier ToolBlockName.
                        if( PropertyBindings.ContainsKey( "IsEnabled" ) == false )
                        {
                            AddPropertyBinding( new PropertyBinding( ToolBlockName + ".RunCompleted", "IsEnabled", PropertyBindingMode.OneWay, typeof( VisionImage ) ) );
                        }
                    }
                    AddEventHandler( new EventHandlerBinding( "Click", "RunTask" ) );
                }
            }
        }

        public string ToolBlockName {
            get => toolBlockName;
            set
            {
                SetProperty( ref toolBlockName, value );
            }
        }
        #endregion
    }
}
