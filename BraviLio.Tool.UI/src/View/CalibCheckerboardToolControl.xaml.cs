/*
 * Drives the editing view of a checkerboard calibration tool. It wraps the tool in a view model
 * and hosts two child controls, one for the result image and one for result info. It turns add,
 * subtract and button commands and typed values into view-model changes, and mirrors the origin,
 * rotation and destination-rectangle values onto two overlays on the image editor: an axis line
 * and an input rectangle. Handlers on the tool, the overlays and the view model are attached on
 * Loaded and removed on Unloaded, so they are active only while the control is loaded. _imageTag
 * records which image is selected, and that decides which overlay a settings change may touch.
 * Origin values flow both ways: moving the axis line converts image coordinates to real-world
 * coordinates through the tool, and editing an origin value converts it back to place the line.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using BraviLio.Common.WPF;
using BraviLio.Tool.UI.Common;
using BraviLio.Common.WPF.Core.Base;
using BraviLio.Tool.UI.ViewModel;
using BraviLio.Tool.UI.Components;
using BraviLio.Core;

namespace BraviLio.Tool.UI.View
{
    /// <summary>
    /// CalibCheckerboardToolControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CalibCheckerboardToolControl : BaseToolView
    {
        /// <summary>
        /// The tool shared by the view model and both child controls; calibration, image grabbing
        /// and both coordinate conversions all go through it.
        /// </summary>
        private CalibCheckerboardTool _tool;
        private CalibCheckerboardToolViewModel _viewModel;
        private CalibCheckerboardToolResultControl _resultControl;
        private CalibCheckerboardToolResultInfoControl _resultInfoControl;

        /// <summary>
        /// Holds "CalibrationResultImage" or "CalibrationImage" while that image is shown with its
        /// overlays active, otherwise empty; CalibCheckerboardToolCallback reads it to decide
        /// whether a settings change should reach an overlay.
        /// </summary>
        private string _imageTag = string.Empty;
        /// <summary>
        /// The view model must exist before the command bindings are added, because the three
        /// routed commands are taken from it; event hooks are left to Loaded so that Unloaded can
        /// undo them.
        /// </summary>
        public CalibCheckerboardToolControl(CalibCheckerboardTool tool)
            : base(tool)
        {
            InitializeComponent();

            _tool = tool;
            _viewModel = new CalibCheckerboardToolViewModel(_tool);
            DataContext = _viewModel;

            // The result control goes into ImageGrid and the info control into ResultInfoGrid,
            // both declared in the XAML; both receive the same tool instance.
            _resultControl = new CalibCheckerboardToolResultControl(_tool);
            ImageGrid.Children.Add(_resultControl);

            _resultInfoControl = new CalibCheckerboardToolResultInfoControl(_tool);
            ResultInfoGrid.Children.Add(_resultInfoControl);

            // The commands belong to the view model but are handled here, because several cases
            // must also move overlay shapes that only _resultControl exposes.
            CommandBindings.Add(new CommandBinding(_viewModel.AddCommand, AddCommandHandler));
            CommandBindings.Add(new CommandBinding(_viewModel.SubCommand, SubCommandHandler));
            CommandBindings.Add(new CommandBinding(_viewModel.ButtonClickCommand, ButtonClickCommandHandler));

            this.Loaded += ToolControl_Loaded;
            this.Unloaded += ToolControl_Unloaded;
        }

        /// <summary>
        /// Removes each handler added in ToolControl_Loaded, so a reload does not stack duplicate
        /// handlers and the tool and view model stop referencing this control through those events.
        /// </summary>
        private void ToolControl_Unloaded(object sender, RoutedEventArgs e)
        {
            _tool.RunCompleted -= Tool_RunCompleted;
            _resultControl._calibCheckerboardControl.InputRectangle.DataChanged -= InputRectangleCallback;
            _resultControl._calibCheckerboardControl.OrthLine.DataChanged -= OrthLineCallback;
            _viewModel.PropertyChageAction -= CalibCheckerboardToolCallback;
        }

        /// <summary>
        /// Called by the result control when the user selects an image. The result image shows the
        /// editor with only the destination rectangle, and only if IsDestinationRectangle is set.
        /// The calibration image shows the axis line and points according to the view-model
        /// settings, but only once CalibrationResultImage exists; otherwise the editor is hidden.
        /// Any other key hides the editor and clears the tag.
        /// </summary>
        private void ImageSelectionChanged(string key)
        {
            if (string.Equals(key, "CalibrationResultImage"))
            {
                _resultControl._Editor.Visibility = Visibility.Visible;

                _resultControl._calibCheckerboardControl.InputRectangle.Visibility = _viewModel.IsDestinationRectangle == true ? Visibility.Visible : Visibility.Hidden; 
                _resultControl._calibCheckerboardControl.OrthLine.Visibility = Visibility.Hidden;
                _resultControl._calibCheckerboardControl.ShowResults = false;
                // Recording the tag lets later property changes update just the overlay that
                // belongs to this image.
                _imageTag = "CalibrationResultImage";
            }
            else if (string.Equals(key, "CalibrationImage"))
            {
                // The check is on CalibrationResultImage, not CalibrationImage, so the calibration
                // image's overlays appear only after a calibration has produced a result.
                if (_tool.CalibrationResultImage != null)
                {
                    _resultControl._Editor.Visibility = Visibility.Visible;

                    _resultControl._calibCheckerboardControl.InputRectangle.Visibility = Visibility.Hidden;
                    _resultControl._calibCheckerboardControl.OrthLine.Visibility = _viewModel.ShowCalibratedAxes== true ? Visibility.Visible : Visibility.Hidden;
                    _resultControl._calibCheckerboardControl.ShowResults = _viewModel.ShowCalibratedPoint;
                    _imageTag = "CalibrationImage";
                }
                else
                {
                    // An empty tag makes CalibCheckerboardToolCallback ignore setting changes
                    // until another image is selected.
                    _imageTag = string.Empty;
                    _resultControl._Editor.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                _imageTag = string.Empty;
                _resultControl._Editor.Visibility = Visibility.Hidden;
            }           
        }

        /// <summary>
        /// Hooks up events and then refreshes the images, the enable flags and the info panel, so
        /// the view reflects the tool's state at the moment it appears.
        /// </summary>
        private void ToolControl_Loaded(object sender, RoutedEventArgs e)
        {
            _tool.RunCompleted += Tool_RunCompleted;
            // This is a plain assignment rather than +=, so each load replaces the callback
            // instead of adding another.
            _resultControl.ImageSelectionChanged = ImageSelectionChanged;

            _resultControl._calibCheckerboardControl.InputRectangle.DataChanged += InputRectangleCallback;
            _resultControl._calibCheckerboardControl.OrthLine.DataChanged += OrthLineCallback;
            _viewModel.PropertyChageAction += CalibCheckerboardToolCallback;

            UpdateResult();
            _resultInfoControl.ReNew();
        }

        /// <summary>
        /// Receives view-model changes by property name. Each one changes its overlay only while
        /// the image that owns it is selected. For example, toggling ShowCalibratedAxes while the
        /// result image is shown changes nothing on screen; ImageSelectionChanged applies the
        /// current setting when the calibration image is selected again. Any other key is ignored.
        /// </summary>
        private void CalibCheckerboardToolCallback(string key, object value)
        {
            if (key == "ShowCalibratedAxes")
            {
                if (string.Equals(_imageTag, "CalibrationImage"))
                    _resultControl._calibCheckerboardControl.OrthLine.Visibility = Convert.ToBoolean(value) ? Visibility.Visible : Visibility.Hidden;
            }
            else if (key == "IsDestinationRectangle")
            {
                if (string.Equals(_imageTag, "CalibrationResultImage"))
                {
                    _resultControl._calibCheckerboardControl.InputRectangle.Visibility = Convert.ToBoolean(value) ? Visibility.Visible : Visibility.Hidden;
                }
            }
            else if (key == "ShowCalibratedPoint")
            {
                if (string.Equals(_imageTag, "CalibrationImage"))
                    _resultControl._calibCheckerboardControl.ShowResults = Convert.ToBoolean(value);
            }
        }

        /// <summary>
        /// Runs whenever the axis line's data changes on the editor. The key and value arguments
        /// are ignored, and X, Y and Rotation are reread each time. The image-pixel position is
        /// converted by the tool to real-world coordinates and truncated to int, while the rotation
        /// is copied unchanged. For example, a converted point of (12.7, -3.4) stores OriginX 12
        /// and OriginY -3.
        /// </summary>
        private void OrthLineCallback(string key, object value)
        {
            var orgPos = _resultControl._calibCheckerboardControl.OrthLine.X;
            var orgPosY = _resultControl._calibCheckerboardControl.OrthLine.Y;
            _viewModel.RotationX = _resultControl._calibCheckerboardControl.OrthLine.Rotation;

            // 실제 이미지의 좌표 변환
            var point = _tool.OriginalImgToRealWorld(orgPos, orgPosY);

            _viewModel.OriginX = (int)point.X;
            _viewModel.OriginY = (int)point.Y;
        }

        /// <summary>
        /// Copies each changed rectangle edge back onto the rectangle and into the view model. The
        /// (double) unboxing requires value to be a boxed double, or it throws
        /// InvalidCastException. Convert.ToInt32 rounds to nearest with ties to even, so 10.5
        /// stores 10 and 11.5 stores 12. Unknown keys are ignored.
        /// </summary>
        private void InputRectangleCallback(string key, object value)
        {

            if (key == "TopLeftX")
            {
                _resultControl._calibCheckerboardControl.InputRectangle.TopLeftX = (double)value;
                _viewModel.DestinationRectangleOriginX = Convert.ToInt32(value);
            }
            else if (key == "TopLeftY")
            {
                _resultControl._calibCheckerboardControl.InputRectangle.TopLeftY = (double)value;
                _viewModel.DestinationRectangleOriginY = Convert.ToInt32(value); ;
            }
            else if (key == "RectWidth")
            {
                _resultControl._calibCheckerboardControl.InputRectangle.RectWidth = (double)value;
                _viewModel.DestinationRectangleWidth = Convert.ToInt32(value);
            }
            else if (key == "RectHeight")
            {
                _resultControl._calibCheckerboardControl.InputRectangle.RectHeight = (double)value;
                _viewModel.DestinationRectangleHeight = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Calibration is enabled only when a calibration image exists and grabbing only when an
        /// input image exists; then the image and info views of the result control are refreshed.
        /// </summary>
        private void UpdateResult()
        {
            _viewModel.EnableCalibrate = _tool.CalibrationImage != null;
            _viewModel.EnableGrabImage = _tool.InputImage != null;

            _resultControl.UpdateResultImage();
            _resultControl.UpdateResultInfo();
        }

        /// <summary>
        /// The command parameter string picks the action. "Calibrate" reports success or NG and
        /// refreshes the calibration result image and the info panel whatever the outcome. The grab
        /// case enables calibration from the grab's return value and resets origin and rotation to
        /// 0 before showing the new image. A null or unrecognised parameter only refreshes the
        /// result image.
        /// </summary>
        private void ButtonClickCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            string? param = e.Parameter as string;

            if (param != null)
            {
                switch (param)
                {
                    case "Calibrate":
                        if (_tool.Calibration())
                        {
                            SetRunMessage("Calibration Success");
                        }
                        else
                        {
                            SetRunMessage("Calibration Failed", RunResult.NG);
                        }
                        _resultControl.UpdateCalibrationResultImageImage();
                        _resultInfoControl.ReNew();
                        break;
                    // The switch compares strings exactly, so this label must match the
                    // CommandParameter text sent for the grab button character for character.
                    case "GrapImage":
                        {
                            _viewModel.EnableCalibrate = _tool.GrabCalibrationImage();
                            _viewModel.OriginX = 0;
                            _viewModel.OriginY = 0;
                            _viewModel.RotationX = 0;
                            _resultControl.UpdateCalibrationImage();
                        }
                        break;
                    default:
                        _resultControl.UpdateResultImage();
                        break;
                }
            }
            else
            {
                _resultControl.UpdateResultImage();
            }
        }

        /// <summary>
        /// Increments the named setting by one, with no upper bound. Origin steps convert the new
        /// real-world origin back to image coordinates and move the axis line there. Angles pass
        /// through Utility.AngleFormat. Rectangle values update the view model and the overlay
        /// together. The info panel is cleared after every press, even for a null or unknown
        /// parameter.
        /// </summary>
        private void AddCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            string? param = e.Parameter as string;
            if (param != null)
            {
                switch (param)
                {
                    case "BoardWidth":
                        _viewModel.BoardWidth++;
                        break;
                    case "BoardHeight":
                        _viewModel.BoardHeight++;
                        break;
                    case "SquareWidth":
                        _viewModel.SquareWidth++;
                        break;
                    case "SquareHeight":
                        _viewModel.SquareHeight++;
                        break;
                    case "OriginX":
                        _viewModel.OriginX++;
                        // The conversion uses both origin values, so changing only X can still
                        // move the line vertically in image space if the calibration is rotated.
                        var viewOrgPosX = _tool.RealWorldTOriginalImg(_viewModel.OriginX, _viewModel.OriginY);
                        _resultControl._calibCheckerboardControl.OrthLine.X = viewOrgPosX.X;
                        _resultControl._calibCheckerboardControl.OrthLine.Y = viewOrgPosX.Y;
                        break;
                    case "OriginY":
                        _viewModel.OriginY++;
                        var viewOrgPosY = _tool.RealWorldTOriginalImg(_viewModel.OriginX, _viewModel.OriginY);
                        _resultControl._calibCheckerboardControl.OrthLine.X = viewOrgPosY.X;
                        _resultControl._calibCheckerboardControl.OrthLine.Y = viewOrgPosY.Y;
                        break;
                    case "RotationX":
                        // In a chained assignment both targets receive the AngleFormat result
                        // itself; the view-model getter is not read back. Both the line and the
                        // view model therefore get the same formatted angle.
                        _resultControl._calibCheckerboardControl.OrthLine.Rotation = _viewModel.RotationX = Utility.AngleFormat(_viewModel.RotationX + 1);
                        break;
                    case "DestinationRectangleOriginX":
                        // The prefix increment reads the property, adds one, sets it and yields
                        // the new value; for example, an origin of 10 makes both the view model
                        // and TopLeftX 11.
                        _resultControl._calibCheckerboardControl.InputRectangle.TopLeftX = ++_viewModel.DestinationRectangleOriginX;
                        break;
                    case "DestinationRectangleOriginY":
                        _resultControl._calibCheckerboardControl.InputRectangle.TopLeftY = ++_viewModel.DestinationRectangleOriginY;
                        break;
                    case "DestinationRectangleWidth":
                        _resultControl._calibCheckerboardControl.InputRectangle.RectWidth = ++_viewModel.DestinationRectangleWidth;
                        break;
                    case "DestinationRectangleHeight":
                        _resultControl._calibCheckerboardControl.InputRectangle.RectHeight = ++_viewModel.DestinationRectangleHeight;
                        break;
                    case "WarpingScale":
                        _viewModel.WarpingScale++;
                        break;
                    case "WarpingRotation":
                        _viewModel.WarpingRotation = Utility.AngleFormat(_viewModel.WarpingRotation + 1);
                        break;
                }
            }

            _resultInfoControl.Clear();
        }

        /// <summary>
        /// Mirrors AddCommandHandler with decrements. Board size, square size and warping scale are
        /// clamped at 1: BoardWidth 5 becomes 4, but BoardWidth 1 computes 0, which is at most 0,
        /// so it stays 1. Origin, rotation and destination-rectangle values are decremented in this
        /// handler without a lower bound.
        /// </summary>
        private void SubCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            string? param = e.Parameter as string;
            if (param != null)
            {
                switch (param)
                {
                    case "BoardWidth":
                        _viewModel.BoardWidth = (_viewModel.BoardWidth - 1) <= 0 ? 1 : (_viewModel.BoardWidth - 1);
                        break;
                    case "BoardHeight":
                        _viewModel.BoardHeight = (_viewModel.BoardHeight - 1) <= 0 ? 1 : (_viewModel.BoardHeight - 1);
                        break;
                    case "SquareWidth":
                        _viewModel.SquareWidth = (_viewModel.SquareWidth - 1) <= 0 ? 1 : (_viewModel.SquareWidth - 1);
                        break;
                    case "SquareHeight":
                        _viewModel.SquareHeight = (_viewModel.SquareHeight - 1) <= 0 ? 1 : (_viewModel.SquareHeight - 1);
                        break;
                    case "OriginX":
                        _viewModel.OriginX--;
                        var viewOrgPosX = _tool.RealWorldTOriginalImg(_viewModel.OriginX, _viewModel.OriginY);
                        _resultControl._calibCheckerboardControl.OrthLine.X = viewOrgPosX.X;
                        _resultControl._calibCheckerboardControl.OrthLine.Y = viewOrgPosX.Y;
                        break;
                    case "OriginY":
                        _viewModel.OriginY--;
                        var viewOrgPosY = _tool.RealWorldTOriginalImg(_viewModel.OriginX, _viewModel.OriginY);
                        _resultControl._calibCheckerboardControl.OrthLine.X = viewOrgPosY.X;
                        _resultControl._calibCheckerboardControl.OrthLine.Y = viewOrgPosY.Y;
                        break;
                    case "RotationX":
                        // Subtracting one before AngleFormat lets the angle wrap however
                        // AngleFormat defines its range, matching the add case.
                        _resultControl._calibCheckerboardControl.OrthLine.Rotation = _viewModel.RotationX = Utility.AngleFormat(_viewModel.RotationX - 1);
                        break;
                    case "DestinationRectangleOriginX":
                        _resultControl._calibCheckerboardControl.InputRectangle.TopLeftX = --_viewModel.DestinationRectangleOriginX;
                        break;
                    case "DestinationRectangleOriginY":
                        _resultControl._calibCheckerboardControl.InputRectangle.TopLeftY = --_viewModel.DestinationRectangleOriginY;
                        break;
                    case "DestinationRectangleWidth":
                        _resultControl._calibCheckerboardControl.InputRectangle.RectWidth = --_viewModel.DestinationRectangleWidth;
                        break;
                    case "DestinationRectangleHeight":
                        _resultControl._calibCheckerboardControl.InputRectangle.RectHeight = --_viewModel.DestinationRectangleHeight;
                        break;
                    case "WarpingScale":
                        _viewModel.WarpingScale = (_viewModel.WarpingScale - 1) <= 0 ? 1 : (_viewModel.WarpingScale - 1);
                        break;
                    case "WarpingRotation":
                        _viewModel.WarpingRotation = Utility.AngleFormat(_viewModel.WarpingRotation - 1);
                        break;
                }
            }

            _resultInfoControl.Clear();
        }

        /// <summary>
        /// Commits a typed value when keyboard focus leaves the inner TextBox of an
        /// AddOrSubTextBoxControl. Text that fails NumberValidationRule is replaced by the
        /// control's Text, its last committed value. Sizes and warping scale at or below zero are
        /// reverted the same way. Only text that differs from the committed value is written to the
        /// view model and the overlays.
        /// </summary>
        private void AddOrSubTextBoxControl_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // LostKeyboardFocus bubbles from any focused child, so events that did not start in
            // the TextBox itself are ignored.
            if (e.OriginalSource.GetType() != typeof(System.Windows.Controls.TextBox))
                return;

            AddOrSubTextBoxControl? textBoxControl = sender as AddOrSubTextBoxControl;
            string param = string.Empty;

            if (textBoxControl == null)
                return;

            if ((e.OriginalSource as TextBox) is not TextBox textBox)
                return;

            param = textBox.Text;

            // Reverting writes the old value back into the TextBox, so invalid input never reaches
            // the view model and the box does not keep showing rejected text.
            if (NumberValidationRule.IsValidNumber(textBoxControl.TextType, param) == false)
            {
                param = textBoxControl.Text;
                textBox.Text = param;
                return;
            }

            if (textBox != null)
            {
                var paramString = textBoxControl.CommandParameter;
                switch (paramString)
                {
                    case "WarpingScale":
                    case "BoardWidth":
                    case "BoardHeight":
                    case "SquareWidth":
                    case "SquareHeight":
                        // The zero check uses double.Parse, so "0" or "-3" is reverted; values
                        // that pass go on to the parse for their own property below.
                        if (double.Parse(param) <= 0)
                        {
                            param = textBoxControl.Text;
                            textBox.Text = param;
                            return;
                        }
                        break;
                }    
            }

            // Equal text means nothing was edited; skipping it avoids a needless property write
            // and keeps the info panel from being cleared on every focus change.
            if (!param.Equals(textBoxControl.Text))
            {
                var paramString = textBoxControl.CommandParameter;

                switch (paramString)
                {
                    case "BoardWidth":
                        _viewModel.BoardWidth = int.Parse(param);
                        break;
                    case "BoardHeight":
                        _viewModel.BoardHeight = int.Parse(param);
                        break;
                    case "SquareWidth":
                        _viewModel.SquareWidth = int.Parse(param);
                        break;
                    case "SquareHeight":
                        _viewModel.SquareHeight = int.Parse(param);
                        break;
                    case "OriginX":
                        // As with the add and subtract buttons, a typed origin is mapped back to
                        // image coordinates so the axis line follows the number.
                        _viewModel.OriginX = double.Parse(param);
                        var viewOrgPosX = _tool.RealWorldTOriginalImg(_viewModel.OriginX, _viewModel.OriginY);
                        _resultControl._calibCheckerboardControl.OrthLine.X = viewOrgPosX.X;
                        _resultControl._calibCheckerboardControl.OrthLine.Y = viewOrgPosX.Y;
                        break;
                    case "OriginY":
                        _viewModel.OriginY = double.Parse(param);
                        var viewOrgPosY = _tool.RealWorldTOriginalImg(_viewModel.OriginX, _viewModel.OriginY);
                        _resultControl._calibCheckerboardControl.OrthLine.X = viewOrgPosY.X;
                        _resultControl._calibCheckerboardControl.OrthLine.Y = viewOrgPosY.Y;
                        break;
                    case "RotationX":
                        // The angle is parsed as a double and normalised by AngleFormat before it
                        // reaches both the axis line and the view model.
                        _resultControl._calibCheckerboardControl.OrthLine.Rotation = _viewModel.RotationX = Utility.AngleFormat(double.Parse(param));
                        break;
                    case "DestinationRectangleOriginX":
                        // The parsed integer is stored in the view model and the same value is
                        // applied to the rectangle overlay, keeping the two in step.
                        _resultControl._calibCheckerboardControl.InputRectangle.TopLeftX = _viewModel.DestinationRectangleOriginX = int.Parse(param);
                        break;
                    case "DestinationRectangleOriginY":
                        _resultControl._calibCheckerboardControl.InputRectangle.TopLeftY = _viewModel.DestinationRectangleOriginY = int.Parse(param);
                        break;
                    case "DestinationRectangleWidth":
                        _resultControl._calibCheckerboardControl.InputRectangle.RectWidth = _viewModel.DestinationRectangleWidth = int.Parse(param);
                        break;
                    case "DestinationRectangleHeight":
                        _resultControl._calibCheckerboardControl.InputRectangle.RectHeight = _viewModel.DestinationRectangleHeight = int.Parse(param);
                        break;
                    case "WarpingScale":
                        _viewModel.WarpingScale = int.Parse(param);
                        break;
                    case "WarpingRotation":
                        _viewModel.WarpingRotation = Utility.AngleFormat(double.Parse(param));
                        break;
                }
                // Clearing the info panel here matches the add and subtract handlers: any
                // committed change leaves the displayed results stale until the next run.
                _resultInfoControl.Clear();
            }
        }

        /// <summary>
        /// Refreshes the view model from the tool after each run so bound fields show the tool's
        /// current values.
        /// </summary>
        private void Tool_RunCompleted(object? sender, EventArgs e)
        {
            _viewModel.Update();
        }

        /// <summary>
        /// Because this override is async void, callers cannot await completion, and an exception
        /// from the tool's run surfaces on the captured synchronization context instead of
        /// returning to the caller.
        /// </summary>
        public override async void RunAsync()
        {
            await _tool.RunAsync();
        }

        public override List<ResultImage> GetResultView()
        {
            // Returns one entry for the tool's OutputImage. Its display name is the tool name plus
            // ".Color", and its key joins Identity and that name with "||": for example, Identity
            // "7" and Name "Calib" give the key "7||Calib.Color".
            return new List<ResultImage>() { new ResultImage(_tool.OutputImage, null, _tool.Name + ".Color") { Key = _tool.Identity + "||" + _tool.Name + ".Color" } };
        }
    }
}
