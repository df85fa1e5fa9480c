/*
 * Handles the plus, minus and typed-entry input for four caliper parameters, writing every result
 * into the CaliperToolSetViewModel given to the constructor. The view model's AddCommand and
 * SubCommand are handled by this control, and each handler picks the parameter from the command's
 * string parameter, steps it and clamps it to that parameter's range. When a TextBox inside an
 * AddOrSubTextBoxControl loses focus, the typed text is format- and range-checked. Rejected text
 * is replaced by the control's Text, and accepted text that differs from it is parsed into the
 * matching view-model property. Parameter strings other than the four names are ignored.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Tool.UI.Common;
using BraviLio.Tool.UI.ViewModel;
using static SharpDX.Utilities;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CaliperToolSetControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CaliperToolSetControl : UserControl
    {
        /// <summary>
        /// Set once in the constructor; every handler below reads and writes the parameters through
        /// it.
        /// </summary>
        CaliperToolSetViewModel _viewModel = null;
        public CaliperToolSetControl(CaliperToolSetViewModel viewModel)
        {
            InitializeComponent();

            this._viewModel = viewModel;
            this.DataContext = this._viewModel;
            // The commands belong to the view model but their execution is handled here, and each
            // execution's parameter is expected to be one of the four parameter names as a string.
            this.CommandBindings.Add
                (new CommandBinding(this._viewModel.AddCommand, AddCommandHandler));
            this.CommandBindings.Add
                (new CommandBinding(this._viewModel.SubCommand, SubCommandHandler));
        }

        private void SubCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            var addOrSubTextCtrl = e.Parameter as string;

            switch (addOrSubTextCtrl)
            {
                case "EdgePairWidth":
                    // Steps down by 1 with a floor of 0: 1 becomes 0, and 0 stays 0.
                    this._viewModel.EdgePairWidth = this._viewModel.EdgePairWidth - 1 <= 0 ? 0 :  this._viewModel.EdgePairWidth - 1;
                    break;
                case "ContrastThreshold":
                    // Steps down by 1.0 but never to zero or below: 3.5 becomes 2.5 and 1.5
                    // becomes 0.5, while 1.0 would reach 0.0 and is set to 1.0 instead.
                    this._viewModel.ContrastThreshold = this._viewModel.ContrastThreshold - 1.0 <= 0.0 ? 1.0 : this._viewModel.ContrastThreshold - 1.0 ;
                    break;
                case "FilterHalfSizePixels":
                    // Floor of 1: 2 becomes 1, and 1 stays 1.
                    this._viewModel.FilterHalfSizePixels = this._viewModel.FilterHalfSizePixels - 1 <= 0 ? 1 : this._viewModel.FilterHalfSizePixels - 1;
                    break;
                case "ScoreThreshold":
                    // Steps down by 0.1, and a result of zero or less is replaced by 0.1, so 0.1
                    // stays 0.1.
                    this._viewModel.ScoreThreshold = this._viewModel.ScoreThreshold - 0.1 <= 0.0 ? 0.1 : this._viewModel.ScoreThreshold - 0.1;
                    break;
                default: break;
            }
        }

        private void AddCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            var addOrSubTextCtrl = e.Parameter as string;

            switch (addOrSubTextCtrl)
            {
                case "EdgePairWidth":
                    // Capped at 12000: both 11999 and 12000 become 12000.
                    this._viewModel.EdgePairWidth = this._viewModel.EdgePairWidth + 1 >= 12000 ? 12000 : this._viewModel.EdgePairWidth + 1;
                    break;
                case "ContrastThreshold":
                    // Capped at 255.0: both 254.5 and 255.0 give 255.0.
                    this._viewModel.ContrastThreshold = this._viewModel.ContrastThreshold + 1.0 >= 255.0 ? 255.0 : this._viewModel.ContrastThreshold + 1.0;
                    break;
                case "FilterHalfSizePixels":
                    // Capped at 32, the same upper limit the typed-entry check uses.
                    this._viewModel.FilterHalfSizePixels = this._viewModel.FilterHalfSizePixels + 1 >= 32 ? 32 : this._viewModel.FilterHalfSizePixels + 1;
                    break;
                case "ScoreThreshold":
                    // Unlike the other three parameters, no upper cap is applied here.
                    this._viewModel.ScoreThreshold = this._viewModel.ScoreThreshold + 0.1;
                    break;
                default: break;
            }
        }

        private void AddOrSubTextBoxControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Reacts only when focus leaves a TextBox itself. The test is on the exact runtime
            // type, so focus changes from other elements inside the control are ignored.
            if (e.OriginalSource.GetType() != typeof(TextBox))
                return;

            var addOrSubTextBoxControl = sender as AddOrSubTextBoxControl;
            string textValue = string.Empty;
            if (addOrSubTextBoxControl == null)
                return;
            var textBoxControl = e.OriginalSource as TextBox;
            if (textBoxControl == null)
                return;
            textValue = textBoxControl.Text;
            // Text that fails the format check for the control's TextType is discarded, and the
            // inner box is reset to the control's Text, so the view model is left unchanged.
            if ((NumberValidationRule.IsValidNumber(addOrSubTextBoxControl.TextType, textValue)) == false)
            {
                textValue = addOrSubTextBoxControl.Text;
                textBoxControl.Text = textValue;
                return;

            }
            else
            {
                if (Equals(addOrSubTextBoxControl.CommandParameter, "EdgePairWidth"))
                {
                    int intText = Int32.Parse(textValue);
                    // Accepted range is 0 to 12000 inclusive, the same limits the plus and minus
                    // buttons keep.
                    if (intText < 0 || intText > 12000)
                    {
                        textValue = addOrSubTextBoxControl.Text;
                        textBoxControl.Text = textValue;
                        return;
                    }
                }
                else if (Equals(addOrSubTextBoxControl.CommandParameter, "ContrastThreshold"))
                {
                    double doubleText = Double.Parse(textValue);

                    // Zero is rejected here; the accepted range is above 0 up to 255.
                    if (doubleText <= 0 || doubleText > 255)
                    {
                        textValue = addOrSubTextBoxControl.Text;
                        textBoxControl.Text = textValue;
                        return;
                    }
                }
                else if (Equals(addOrSubTextBoxControl.CommandParameter, "FilterHalfSizePixels"))
                {
                    float floatText = Int32.Parse(textValue);

                    // Since the text is parsed as an integer, this accepts 1 to 32.
                    if (floatText <= 0 || floatText > 32)
                    {
                        textValue = addOrSubTextBoxControl.Text;
                        textBoxControl.Text = textValue;
                        return;
                    }
                }
                else if (Equals(addOrSubTextBoxControl.CommandParameter, "ScoreThreshold"))
                {
                    // Only a lower bound applies here: any value above zero is accepted.
                    if (Double.Parse(textValue) <= 0)
                    {
                        textValue = addOrSubTextBoxControl.Text;
                        textBoxControl.Text = textValue;
                        return;
                    }
                }
            }

            // Reaching here means the text passed every check. The view model is written only when
            // the text differs from the control's Text as a string, so a focus loss without edits
            // sets nothing, while "5" and "5.0" count as different.
            if (Equals(textValue, addOrSubTextBoxControl.Text) == false)
            {
                var pp = addOrSubTextBoxControl.CommandParameter as string;
                switch (pp)
                {
                    case "EdgePairWidth":
                        this._viewModel.EdgePairWidth = Int32.Parse(textValue);
                        break;
                    case "ContrastThreshold":
                        this._viewModel.ContrastThreshold = Double.Parse(textValue);
                        break;
                    case "FilterHalfSizePixels":
                        this._viewModel.FilterHalfSizePixels = Int32.Parse(textValue);
                        break;
                    case "ScoreThreshold":
                        this._viewModel.ScoreThreshold = Double.Parse(textValue);
                        break;
                    default: break;
                }
            }
        }

    }
}
