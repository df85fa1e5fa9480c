/*
 * Lists each detected checkerboard point beside its raw calibrated counterpart and shows the
 * calibration tool's planar perspective transform data. The control subscribes to the tool's
 * RunCompleted event while loaded; each run clears the transform display, then ReNew refills the
 * points and the transform from the tool.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BraviLio.Common.WPF.Core;
using BraviLio.Core;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// Interaction logic for CalibCheckerboardToolResultInfoControl.xaml
    /// </summary>
    public partial class CalibCheckerboardToolResultInfoControl : BaseResultInfoControl
    {
        private CalibCheckerboardTool Tool;

        /// <summary>
        /// One row per point index, pairing Uncalib[i] with RawCalib[i].
        /// </summary>
        public ObservableCollection<CalibCheckerBoardPointResult> PointResults { get; } = new ObservableCollection<CalibCheckerBoardPointResult>();

        public CalibCheckerBoardTransformResult TransformResult { get; set; } = new CalibCheckerBoardTransformResult();

        public CalibCheckerboardToolResultInfoControl(CalibCheckerboardTool tool)
        {
            InitializeComponent();
            Tool = tool;
            DataContext = this;
            // Subscribing on Loaded and unsubscribing on Unloaded stops run notifications once the
            // control has left the tree.
            Loaded += ToolResultInfoControl_Loaded;
            Unloaded += ToolResultInfoControl_Unloaded;
        }

        private void ToolResultInfoControl_Unloaded(object sender, RoutedEventArgs e)
        {
            PointResults.Clear();
            Tool.RunCompleted -= Tool_RunCompleted;
        }

        private void ToolResultInfoControl_Loaded(object sender, RoutedEventArgs e)
        {
            Tool.RunCompleted += Tool_RunCompleted;
        }

        private void Tool_RunCompleted(object sender, EventArgs e)
        {
            Clear();
            ReNew();
        }

        /// <summary>
        /// Only the transform is cleared here; point rows are replaced inside ReNew.
        /// </summary>
        public override void Clear()
        {
            TransformResult.Clear(); 
        }

        public override void ReNew()
        {

            // Rows are rebuilt only when both lists exist and have equal length, so indices pair
            // up; otherwise the previous rows stay.
            if (Tool.Uncalib != null && Tool.RawCalib != null && Tool.Uncalib.Count == Tool.RawCalib.Count)
            {
                PointResults.Clear();
                for (var i= 0;i< Tool.Uncalib.Count; i++)
                {
                    PointResults.Add(new CalibCheckerBoardPointResult( i, Tool.Uncalib[i].X, Tool.Uncalib[i].Y, Tool.RawCalib[i].X, Tool.RawCalib[i].Y));
                }
            }

            // Transform data is shown only when it holds more than eight values; Transform_border
            // is enabled here and never disabled by this control.
            if (Tool.PlanarPerspectiveTransform.Data!=null && Tool.PlanarPerspectiveTransform.Data.Count > 8)
            {
                var data = Tool.PlanarPerspectiveTransform.Data;
                TransformResult.UpdataData(data);
                Transform_border.IsEnabled = true; 
            }
             
             
        }
    }
}
