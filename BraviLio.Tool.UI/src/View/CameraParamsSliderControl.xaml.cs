/*
 * A WPF control that shows one camera feature as a slider with a name label and a numeric edit
 * box. Setting ViewModel binds the data context, chooses tick snapping by feature type and copies
 * the feature's name and bounds into a range rule, so it must be set before the edit handlers do
 * anything. The edit button toggles edit mode and commits the edited value only if the range rule
 * accepts it. Pressing Enter in the text box parses the text and checks it against the view
 * model's MinValue and MaxValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BraviLio.Tool.UI.ViewModel;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CameraParamsSliderControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CameraParamsSliderControl : UserControl
    {
        private CameraSliderViewModel _viewModel = null;
        public CameraSliderViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                DataContext = _viewModel;

                // With a null view model or FeatureInfo, only DataContext changes, and the slider
                // and range rule keep their earlier settings.
                if (_viewModel != null && _viewModel.FeatureInfo != null)
                {
                    // Feature type 4096 snaps to the ticks set in XAML, while other types move
                    // freely with ticks every 0.1.
                    if (_viewModel.FeatureInfo.FeatureType == 4096)
                    {
                        sliderValue.IsSnapToTickEnabled = true;
                    }
                    else
                    {
                        sliderValue.IsSnapToTickEnabled = false;
                        sliderValue.TickFrequency = 0.1;
                    }

                    txtName.Text = _viewModel.FeatureInfo.Name;
                    RangeRule.Min = _viewModel.FeatureInfo.Min;
                    RangeRule.Max = _viewModel.FeatureInfo.Max;
                }
            }
        }

        public CameraParamsSliderControl()
        {
            InitializeComponent();
        }

        private bool IsValidValue(double value)
        {
            // Bounds are inclusive: with min 0 and max 10, 10 passes and 10.5 fails. A null view
            // model makes the comparison false, so MaxValue is never read.
            if (value >= _viewModel?.MinValue && value <= _viewModel.MaxValue)
                return true;

            return false;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null)
                return;

            //Editor 모드가 된다. Editor 모드에서 Enter 입력이면 값 변경.
            _viewModel.IsEditMode = !_viewModel.IsEditMode;

            // Leaving edit mode with an out-of-range edit value silently keeps the old Value.
            if (_viewModel.IsEditMode == true)
            {
                //Edit 모드로 진입하면 현재 값의 숫자 부분만 편집하는 창이 보인다.
                _viewModel.EditValue = _viewModel.Value;
            }
            else
            {
                //Validation Check
                if (this.RangeRule.CheckRanges(Convert.ToString(_viewModel.EditValue)) == ValidationResult.ValidResult)
                    _viewModel.Value = _viewModel.EditValue;
            }
        }

        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if(sender is TextBox txtBox)
                {
                    if (float.TryParse(txtBox.Text, out float valueChanged) && IsValidValue(valueChanged))
                    {
                        if (_viewModel != null)
                        {
                            _viewModel.Value = valueChanged;
                            _viewModel.IsEditMode = false;
                        }
                    }
                    else
                    {
                        // A parse or range failure resets the text to the minimum and leaves edit
                        // mode on.
                        txtBox.Text = _viewModel?.MinValue.ToString();
                    }
                }
            }
        }
    }
}
