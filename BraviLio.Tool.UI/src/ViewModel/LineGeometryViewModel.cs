
/*
 * A bindable wrapper for one line geometry in a Helix 3D scene, carrying a display name, a colour,
 * a selection state and an optional transform. Selection is shown only through colour: selecting
 * turns the line red and deselecting turns it light grey.
 */
using HelixToolkit.SharpDX.Core;
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Common.WPF.Core;
using SharpDX;
using Color = System.Windows.Media.Color;
using System.Windows.Media.Media3D;

namespace BraviLio.Tool.UI.ViewModel
{
    public class LineGeometryViewModel: HelixBaseViewModel
    {
        public string Name { get; }

        public LineGeometry3D LineModel
        {
            // Reading this before a model has been set throws InvalidOperationException instead of
            // returning null.
            get=> GetProperty<LineGeometry3D>() ?? throw new InvalidOperationException("LineModel shoudn't be null");
            set=> SetProperty( value );
        }

        public Color Color
        {
            get=> GetProperty<Color>();
            set=> SetProperty( value );
        }

        public bool IsSelected
        {
            get => GetProperty<bool>();
            set
            {
                // Colour is changed before the flag is stored, so colour bindings update even when
                // the selection value has not changed. For example, setting false repeatedly keeps
                // reapplying light grey.
                if(value)
                {
                    Color = Colors.Red;
                }
                else
                {
                    Color = Colors.LightGray;
                }
                SetProperty( value );
            }
        }
        public Transform3D ModelTransform
        {
            get => GetProperty<Transform3D>();
            set=>SetProperty( value );
        }


        /// <summary>
        /// This overload does not set ModelTransform, so it stays at the default value GetProperty
        /// returns.
        /// </summary>
        public LineGeometryViewModel(LineGeometry3D model, string name)
        {
            LineModel = model;
            Name = name;
        }
        public LineGeometryViewModel(LineGeometry3D model, Transform3D transform,  string name)
        {
            LineModel = model;
            Name = name;
            ModelTransform = transform;
        }
    }
}
