/*
 * Maps a control type to the visual model the designer keeps for it, matching the type exactly, so
 * Button, Label, TextBox and ResultControl each get their own model.
 */
using System.Windows.Controls;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;
using BraviLio.Common.WPF.Resources.Control;
using BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI
{
    /// <summary>
    /// 创建视觉对象数据
    /// </summary>
    public class BasalVisualModelFactory : VisualModelFactory
    {
        /// <summary>
        /// 创建图形元素的数据，不包括布局信息
        /// </summary>
        public override IVisualModel CreateVisualModel(System.Type type) {
            if (type == typeof(Button))
                return new ButtonVisualModel(type);
            if (type == typeof(Label))
                return new LabelVisualModel(type);
            if (type == typeof(TextBox))
                return new TextBoxVisualModel(type);
            if (type == typeof(ResultControl))
                return new ResultControlVisualModel(type);

            // Any other type falls back to the generic model, including subclasses of the four
            // above, since each check compares types exactly.
            return new BasaltVisualModel(type);
        }
    }
}
