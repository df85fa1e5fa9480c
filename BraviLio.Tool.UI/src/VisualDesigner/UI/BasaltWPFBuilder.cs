/*
 * Turns a designed page into a runtime WPF view. For each supported visual model it copies the
 * content or appearance set on the designer element onto the built element. BuildPage then wraps
 * the built canvas in a viewbox so the whole page scales.
 */
using System.Windows.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.Components;
using BraviLio.Common.WPF.Editor.VisualDesigner.HMI.WPF;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Resources.Control;
using BraviLio.Tool.UI.VisualDesigner.UI.Controls;
using BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    /// <summary>
    /// WPF可视化界面创建器
    /// </summary>
    public class BasaltWPFBuilder : WPFBuilder
    {
        public BasaltWPFBuilder() : base(null) {
        }

        /// <summary>
        /// 构建Framework元素
        /// </summary>
        protected override void BuildFrameworkElement(VisualElement visual, VisualComponent component)
        {
            // The switch is on the component's model, not on the element type; the casts on the
            // built element and the designer element then decide which properties are copied.
            switch (component.Model)
            {
                case ButtonVisualModel _:
                    {
                        // If the built element is not a Button the copy is skipped; if the
                        // designer element is not one, the ?. gives null content.
                        if (visual.element is Button button) button.Content = (component.Element as Button)?.Content;
                        break;
                    }
                case LabelVisualModel _:
                    {
                        if (visual.element is Label label) label.Content = (component.Element as Label)?.Content;
                        break;
                    }
                case TextBoxVisualModel _:
                    {
                        if (visual.element is TextBox textBox) textBox.Text = (component.Element as TextBox)?.Text;
                        break;
                    }
                // ResultControl, ImageDisplayControl and PointCloudDisplayControl copy Content,
                // Background, BorderThickness and BorderBrush, the same properties the element
                // factory sets up for their frame.
                case ResultControlVisualModel _:
                    {
                        if (visual.element is ResultControl resultControl)
                        {
                            resultControl.Content = (component.Element as ResultControl)?.Content;
                            resultControl.Background = (component.Element as ResultControl)?.Background;
                            resultControl.BorderThickness = (component.Element as ResultControl).BorderThickness;
                            resultControl.BorderBrush = (component.Element as ResultControl)?.BorderBrush;
                        }
                        break;
                    }
                case ImageDisplayControlVisualModel _:
                    {
                        if (visual.element is ImageDisplayControl imageDisplay)
                        {
                            imageDisplay.Content = (component.Element as ImageDisplayControl)?.Content;
                            imageDisplay.Background = (component.Element as ImageDisplayControl)?.Background;
                            imageDisplay.BorderThickness = (component.Element as ImageDisplayControl).BorderThickness;
                            imageDisplay.BorderBrush = (component.Element as ImageDisplayControl)?.BorderBrush;
                        }

                        break;
                    }
                case ShowToolWindowButtonVisualModel _:
                    {
                        if (visual.element is Button button) button.Content = (component.Element as Button)?.Content;
                        break;
                    }
                // The lamp copies only Foreground. Size is not copied in this method, and models
                // with no case get nothing copied at all.
                case BoolLampVisualModel _:
                    {
                        if (visual.element is BoolLampControl boolLampControl) boolLampControl.Foreground = (component.Element as BoolLampControl)?.Foreground;
                        break;
                    }
                case PointCloudDisplayControlVisualModel _:
                    {
                        if (visual.element is PointCloudDisplayControl pointCloudDisplayControl)
                        {
                            pointCloudDisplayControl.Content = (component.Element as PointCloudDisplayControl)?.Content;
                            pointCloudDisplayControl.Background = (component.Element as PointCloudDisplayControl)?.Background;
                            pointCloudDisplayControl.BorderThickness = (component.Element as PointCloudDisplayControl).BorderThickness;
                            pointCloudDisplayControl.BorderBrush = (component.Element as PointCloudDisplayControl)?.BorderBrush;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// After the base build, the canvas takes the control's Height and Width as its own fixed
        /// size. The control is then set to NaN, which is auto size, so it follows its container
        /// while the Uniform viewbox scales the canvas and keeps its aspect ratio. Example: an 800
        /// by 600 canvas in a 400 by 400 area is drawn at 400 by 300.
        /// </summary>
        public override void BuildPage(VisualObject root) {
            base.BuildPage(root);
            var viewbox = new Viewbox();
            this.VisionControl.Content = viewbox;
            // The size must be copied before the next two lines set NaN, or the canvas would get
            // NaN as well.
            this.VisionControl.Canvas.Height = this.VisionControl.Height;
            this.VisionControl.Canvas.Width = this.VisionControl.Width;
            this.VisionControl.Height = double.NaN;
            this.VisionControl.Width = double.NaN;
            // If the canvas were still the control's content, adding it to the viewbox would
            // throw, because a WPF element has only one logical parent; setting Content to the
            // viewbox first rules that case out.
            viewbox.Child = this.VisionControl.Canvas;
            viewbox.Stretch = System.Windows.Media.Stretch.Uniform;
        }
    }
}
