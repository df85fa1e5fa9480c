/*
 * A WPF control that, when its Tool property is set, replaces its content with the view a
 * DefaultResultControlFactory builds for that tool (none when it has no view), and that asks
 * that view to redraw its result image and details whenever DataUpdated changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraviLio.Tool.UI
{
    public class ResultControl: UserControl
    {

        #region Properties

        public ITool Tool
        {
            get { return (ITool)GetValue(ToolProperty); }
            set { SetValue(ToolProperty, value); }
        }

        public static readonly DependencyProperty ToolProperty =
            DependencyProperty.Register("Tool",
                typeof(ITool),
                typeof(ResultControl),
                new PropertyMetadata(null, OnToolPropertyChanged));

        private static void OnToolPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ResultControl control = (ResultControl)d;
            ITool tool = (ITool)e.NewValue;

            // Setting Tool to null leaves the previously shown view in place.
            if (tool != null)
            {
                var resultcontrolfactory = new DefaultResultControlFactory();

                // A tool the factory has no view for clears the previous tool's view.
                control.Content = resultcontrolfactory.GetResultControl(tool);
            }
        }

        public bool DataUpdated
        {
            get { return (bool)GetValue(DataUpdatedProperty); }
            set { SetValue(DataUpdatedProperty, value); }
        }

        public static readonly DependencyProperty DataUpdatedProperty =
            DependencyProperty.Register("DataUpdated",
                typeof(bool),
                typeof(ResultControl),
                new PropertyMetadata(false, OnDataUpdatedPropertyChanged));

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting true twice refreshes
        /// once; callers must alternate the value to refresh each time.
        /// </summary>
        private static void OnDataUpdatedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ResultControl control = (ResultControl)d;
            BaseResultControl content = control.Content as BaseResultControl;

            // Content that is not a BaseResultControl is ignored.
            if (content != null)
            {
                content.UpdateResultImage();
                content.UpdateResultInfo();
            }
        }


        #endregion
    }
}
