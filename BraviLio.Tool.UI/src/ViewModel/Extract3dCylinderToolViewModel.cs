/*
 * Connects the parameters of an Extract3dCylinderTool to bindable properties: fixed radius, error
 * limit, iteration count, distance limit and the fitting method. Update copies the tool's values
 * in, and each setter writes its value straight back to the tool. The method is chosen by a list
 * index. That index also sets IsRANSAC, so the view can show the settings for the second method
 * only when that method is chosen.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using SharpDX;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Common.WPF;
using BraviLio.Core;
using MessageBox = System.Windows.MessageBox;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Extract3dCylinderToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Extract3dCylinderTool Tool;

        /// <summary>
        /// Entry order must match the tool's ExtractMethodType values, because the selected index
        /// is cast straight to that enum.
        /// </summary>
        public readonly List<string> ExtractMethodTypeList = new List<string>
        {
            "最小二乘法拟合",
            "随机一致性采样"
        };

        public Extract3dCylinderToolViewModel(Extract3dCylinderTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
            Update();
        }

        public void Update()
        {
            FixedRadius = Tool.FixedRadius;
            MaxError = Tool.MaxError;
            MaxIter = Tool.MaxIter;
            MaxDistance = Tool.MaxDistance;
            // The method index is copied last. Its setter also resets IsRANSAC, so the visibility
            // matches the tool once Update returns.
            ExtractMethodTypeIndex = (int)Tool.ExtractMethod;
        }
        public Visibility IsRANSAC
        {
            get => GetProperty<Visibility>();
            set => SetProperty(value);
        }

        public int ExtractMethodTypeIndex
        {
            set
            {
                SetProperty(value);
                // Hidden first, then shown only for index 1. Index 0 and any other value leave the
                // second method's settings hidden.
                IsRANSAC = Visibility.Hidden;
                if (value == 1)
                {
                    IsRANSAC = Visibility.Visible;
                }
                // Casts without a range check. An index outside the list is passed to the tool as
                // an enum value with no named member.
                Tool.ExtractMethod = (Extract3dCylinderTool.ExtractMethodType)value;
            }
            get => GetProperty<int>();
        }

        public double FixedRadius
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.FixedRadius = value;
            }
        }

        public double MaxError
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.MaxError = value;

            }
        }
        public long MaxIter
        {
            get => GetProperty<long>();
            set
            {
                SetProperty(value);
                Tool.MaxIter = value;
            }
        }

        public double MaxDistance
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.MaxDistance = value;
            }
        }
    }
}
