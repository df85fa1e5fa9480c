/*
 * Shows hand-eye calibration results: 16 extrinsic values in named text boxes, an error
 * coefficient, and a list of saved frame images. The tool's RunCompleted event triggers ReNew,
 * which copies the tool's current values into the boxes and the view model. The delete button asks
 * the tool to drop a frame first and removes the image from the list only when the tool reports
 * success, so the list and the tool stay in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Core;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// HandEyeCalibToolResultInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class HandEyeCalibToolResultInfoControl : BaseResultInfoControl
    {
        private HandEyeCalibTool _tool;

        private HandEyeCalibToolResultInfoViewModel _viewModel;

        /// <summary>
        /// One slot per ResultEx_0 to ResultEx_15 text box, filled by name lookup in the
        /// constructor; slot i shows Extrinsic.Data[i].
        /// </summary>
        TextBox[] ExTxtBoxAry = new TextBox[16];

        /// <summary>
        /// Path of a file that the next SizeChanged of the result list deletes; an empty string
        /// means nothing is pending.
        /// </summary>
        string NeedDeleteImgUrl = string.Empty;

        public HandEyeCalibToolResultInfoControl(HandEyeCalibTool tool)
        {
            InitializeComponent();
            _tool = tool;
            _viewModel = new HandEyeCalibToolResultInfoViewModel(tool);
            this.DataContext = _viewModel;

            // Each completed run refreshes the displayed values through ReNew.
            _tool.RunCompleted += Tool_RunCompleted;

            // Looks up ResultEx_0 to ResultEx_15 by their XAML names; a name that is not found or
            // is not a TextBox leaves its slot null.
            for (int i=0; i<16; i++)
            {
                var temp = this.FindName($"ResultEx_{i}");
                if (temp is TextBox && temp != null)
                {
                    ExTxtBoxAry[i] = temp as TextBox;
                }
            }

            // The list shows the view model's own collection, so Clear and DeleteImg act on
            // exactly what is displayed.
            this.Result_ListView.ItemsSource = _viewModel.SavedImgList;

        }

        private void Tool_RunCompleted(object sender, EventArgs e)
        {
            ReNew();
        }

        public override void Clear()
        {
            // Only the saved image list is emptied; the extrinsic boxes keep their last text.
            _viewModel.SavedImgList.Clear();
        }

        public override void ReNew()
        {
            // With no tool or no extrinsic result yet, the boxes keep whatever they showed before.
            if (_tool == null || _tool.Extrinsic == null) return;

            for (int i=0; i<16; i++)
            {
                ExTxtBoxAry[i].Text = _tool.Extrinsic?.Data[i].ToString();
            }

            // Set through the view model so its binding shows the new coefficient.
            _viewModel.ErrorCoef = _tool.ErrorCoef;
        }

        private void SetColumnsWidth()
        {
            // Splits the width evenly only once the list has been laid out; a zero ActualWidth
            // would give zero or negative columns.
            if (this.Result_ListView.View is GridView view && this.Result_ListView.ActualWidth > 0.0)
            {
                //ActualWidth为实际可视区域的宽度，自动伸缩。, SystemParameters.VerticalScrollBarWidth为纵向滚动条的宽度
                double actualWidth = this.Result_ListView.ActualWidth - SystemParameters.VerticalScrollBarWidth;
                int col = view.Columns.Count;
                // Example: ActualWidth 620, scroll bar 17 and 3 columns give (620 - 17) / 3 = 201
                // per column.
                double dGridViewColumnWidth = actualWidth / col;
                //设置每列平分宽度
                foreach (var columm in view.Columns)
                {
                    columm.Width = dGridViewColumnWidth;
                }
            }
        }

        private void Result_ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The file is deleted at most once, because the path is cleared afterwards whether or
            // not the file existed.
            if (!string.IsNullOrEmpty(NeedDeleteImgUrl))
            {
                if (System.IO.File.Exists(NeedDeleteImgUrl))
                {
                    System.IO.File.Delete(NeedDeleteImgUrl);
                }
                NeedDeleteImgUrl= string.Empty;
            }
        }

        private void Result_ListView_Loaded(object sender, RoutedEventArgs e)
        {
            SetColumnsWidth();
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext carries the frame number of its row.
            int frameNum = Convert.ToInt32((sender as Button)?.DataContext);
            if (frameNum >= 0)
            {
                if (_tool.DeleteFrame((uint)frameNum))
                {
                    _viewModel.DeleteImg(frameNum);
                }
            }
        }
    }
}
