/*
 * Draws a round status lamp whose colour follows a bool. The control's only content is an ellipse
 * whose fill, width and height are bound to the control's own Foreground, Width and Height, so the
 * Flag callback only has to set Foreground. Flag starts false and the callback runs only on a real
 * change, so a new lamp keeps whatever Foreground it inherits until Flag is first set to true.
 */
using HelixToolkit.Wpf.SharpDX;
using HelixToolkit.Wpf.SharpDX.Model.Scene;
using HelixToolkit.Wpf.SharpDX.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SharpDX;
using System.Windows.Media.Media3D;
using System.Windows.Data;
using System.Windows.Shapes;


namespace BraviLio.Tool.UI.VisualDesigner.UI.Controls
{
    public class BoolLampControl : UserControl
    {
        /// <summary>
        /// Registered with default false and OnFlagPropertyChanged as its change callback; setting
        /// the value it already holds does not call the callback again.
        /// </summary>
        public static readonly DependencyProperty FlagProperty = DependencyProperty.Register(
            "Flag" ,
            typeof(bool),
            typeof(BoolLampControl),
            new PropertyMetadata(false,OnFlagPropertyChanged));

        public bool Flag
        {
            get => (bool)GetValue(FlagProperty);
            set => SetValue(FlagProperty, value);
        }


        /// <summary>
        /// <see cref="FlagProperty"/>의 <see cref="DependencyProperty.PropertyChangedCallback"/>
        /// </summary>
        /// <param name="d">종속성 속성이 변경된 <see cref="DependencyObject"/>입니다.</param>
        /// <param name="e">DependencyProperty가 변경될 때 subclass에 제공되는 인수.</param>
        private static void OnFlagPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Flag 속성 값이 변경되면 배경 색상 변경
            if (d is BoolLampControl control)
            {
                bool newFlag;
                // Guards the cast: only a bool new value picks a colour, with true giving green
                // and false giving red.
                if ( e.NewValue is bool )
                {
                    newFlag = (bool)e.NewValue;
                    if ( e.OldValue != e.NewValue )
                    {
                        //Flag값에 따른 램프 색상변경.
                        control.Foreground = newFlag ? Brushes.Green : Brushes.Red;
                    }
                }
            }
        }

        public BoolLampControl()
        {
            //Lamp 모양을 Ellipse로 만듦
            Ellipse ellipse = new Ellipse();
            // The ellipse is the whole content, so the bindings below give it the control's colour
            // and size.
            Content = ellipse;

            // Ellipse가 BoolLampControl의 Foreground를 상속하도록 Binding설정
            ellipse.SetBinding(Ellipse.FillProperty, new Binding("Foreground")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
            });
            // Ellipse가 BoolLampControl의 Width, Height를 상속하도록 Binding설정
            ellipse.SetBinding(Ellipse.WidthProperty, new Binding( "Width" )
            {
                Source = this,
                Mode = BindingMode.TwoWay,
            });
            // TwoWay means a width or height set directly on the ellipse would also be written
            // back to the control.
            ellipse.SetBinding( Ellipse.HeightProperty, new Binding( "Height" )
            {
                Source = this,
                Mode = BindingMode.TwoWay,
            } );
        }


    }
}
