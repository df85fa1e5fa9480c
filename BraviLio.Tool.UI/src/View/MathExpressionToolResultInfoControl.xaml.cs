/*
 * Shows the MathExpressionTool's "Result" value after each run. It subscribes to RunCompleted only
 * while loaded, so an unloaded control is not updated. Each run first clears the text, then
 * refills it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BraviLio.Core;
using MaterialDesign = MaterialDesignThemes.Wpf;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// MathExpressionToolResultInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class MathExpressionToolResultInfoControl : BaseResultInfoControl
    {
        private MathExpressionTool _tool = null;

        public MathExpressionToolResultInfoControl(MathExpressionTool tool)
        {
            InitializeComponent();

            _tool = tool;

            Loaded += MathExpressionToolResultInfoControl_Loaded;
            this.Unloaded += MathExpressionToolResultInfoControl_Unloaded;
        }

        private void MathExpressionToolResultInfoControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _tool.RunCompleted -= _tool_RunCompleted;
        }

        private void MathExpressionToolResultInfoControl_Loaded(object sender, RoutedEventArgs e)
        {
            _tool.RunCompleted += _tool_RunCompleted;
        }

        private void _tool_RunCompleted(object sender, EventArgs e)
        {
            Clear();
            ReNew();
        }

        public override void Clear()
        {
            ResultTB.Text = string.Empty;
        }

        /// <summary>
        /// After a failed run this returns early, leaving the text empty from Clear.
        /// </summary>
        public override void ReNew()
        {
            if (_tool.RunStatus.Result != RunResult.Success)
            {
                return;
            }

            var output = _tool.GetValueForFakeProperty("Result");

            // A null output also shows as empty text.
            ResultTB.Text = output?.ToString();
        }
    }
}
