using System;
using System.Windows.Controls;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    /// <summary>
    /// <see cref="ContentControlVisualModel"/>의 전용 확장 클래서
    /// </summary>
    [Serializable]
    public class LabelVisualModel : ContentControlVisualModel
    {
        public LabelVisualModel() : this(typeof( Label ) )
        {
        }
        /// <summary>
        /// <see cref="LabelVisualModel"/>의 새 인스턴스를 초기화합니다.
        /// </summary>
        public LabelVisualModel(Type type) : base( type )
        {
            Text = "Label";
        }
    }
}
