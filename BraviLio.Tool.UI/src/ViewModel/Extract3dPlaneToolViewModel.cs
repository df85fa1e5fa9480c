/*
 * Connects the parameters of an Extract3dPlaneTool to bindable properties: standard deviation, a
 * fixed normal as three floats, iteration count, distance limit, error limit and the fitting
 * method. Update copies the tool's values in, and each setter writes its value straight back to
 * the tool. The method index also drives three Visibility flags, which choose the parameter groups
 * the view shows.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using HelixToolkit.Wpf.SharpDX;
using SharpDX;
using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF.Core.Theme;
using BraviLio.Common.WPF;
using BraviLio.Core;
using MessageBox = System.Windows.MessageBox;

namespace BraviLio.Tool.UI.ViewModel
{
    public class Extract3dPlaneToolViewModel : ObservableObjectAction, IDataUpdate
    {
        private Extract3dPlaneTool Tool;

        /// <summary>
        /// Labels come from LanguageManage. Their order must match the tool's ExtractMethodType
        /// values, because the selected index is cast directly.
        /// </summary>
        public readonly List<string> ExtractMethodTypeList = new List<string>
        {
            LanguageManage.GetString("Extract3d_RMSE"),
            LanguageManage.GetString("Extract3d_RANSAC"),
            LanguageManage.GetString("Extract3d_Best"),
        };

        public Extract3dPlaneToolViewModel(Extract3dPlaneTool tool)
        {
            Tool = tool;
            AddCommand = new RoutedCommand();
            SubCommand = new RoutedCommand();
            ButtonClickCommand = new RoutedCommand();
           
            Update();
        }

        public void Update()
        {
            StandardDeviation = Tool.StandardDeviation;
            X = Tool.FixedNormal.X;
            Y = Tool.FixedNormal.Y;
            Z = Tool.FixedNormal.Z;
            MaxIter = Tool.MaxIter;
            MaxError = Tool.MaxError;
            MaxDistance = Tool.MaxDistance;
            // The method index is copied last, so the three visibility flags are set from the
            // tool's method when Update returns.
            ExtractMethodTypeIndex = (int)Tool.ExtractMethod;
        }
        public Visibility IsRMSE
        {
            get => GetProperty<Visibility>();
            set => SetProperty(value);
        }

        public Visibility IsRANSAC
        {
            get => GetProperty<Visibility>();
            set => SetProperty(value);
        }

        public Visibility IsBest
        {
            get => GetProperty<Visibility>();
            set => SetProperty(value);
        }

        public int ExtractMethodTypeIndex
        {
            set
            {
                SetProperty(value);
                // Each time all three start hidden, then the index turns groups on. With 0 only
                // IsRMSE shows; with 1 all three show; with 2 only IsBest shows. Any other index
                // leaves all three hidden.
                IsRMSE = IsRANSAC = IsBest = Visibility.Hidden;
                if (value == 0)
                {
                    IsRMSE = Visibility.Visible;
                }
                else if (value == 1)
                {
                    IsRANSAC = Visibility.Visible;
                    IsRMSE = Visibility.Visible;
                    IsBest = Visibility.Visible;
                }
                else if (value == 2)
                {
                    IsBest = Visibility.Visible;
                }

                // Cast without a range check, so an index outside the list reaches the tool as an
                // unnamed enum value.
                Tool.ExtractMethod = (Extract3dPlaneTool.ExtractMethodType)value;
            }
            get => GetProperty<int>();
        }
        public double StandardDeviation
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.StandardDeviation = value;
            }
        }


        /// <summary>
        /// X, Y and Z are floats because they write the fixed normal's components in the tool
        /// directly.
        /// </summary>
        public float X
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Tool.FixedNormal.X = value;
            }
        }

        public float Y
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Tool.FixedNormal.Y = value;
            }
        }

        public float Z
        {
            get => GetProperty<float>();
            set
            {
                SetProperty(value);
                Tool.FixedNormal.Z = value;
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

        public double MaxError
        {
            get => GetProperty<double>();
            set
            {
                SetProperty(value);
                Tool.MaxError = value;

            }
        }
    }
}
