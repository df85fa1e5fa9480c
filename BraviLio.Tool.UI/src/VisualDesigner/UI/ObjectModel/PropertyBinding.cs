using System;
using BraviLio.Common.WPF.Editor.VisualDesigner.ObjectModel;

namespace BraviLio.Tool.UI.VisualDesigner.UI.ObjectModel
{
    [Serializable]
    public class PropertyBinding : IPropertyBinding
    {
        public string Name { get; set;}
        public string Property { get; set;}
        public PropertyBindingMode Mode { get; set;}

        /// <summary>
        /// <see cref="PropertyBinding"/>의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="name">연결된 포트 이름</param>
        /// <param name="property">WPF 컨트롤의 연결된 프로퍼티 이름</param>
        public PropertyBinding( string name, string property, PropertyBindingMode mode, Type resultType )
        {
            Name = name;
            Property = property;
            Mode = mode;
        }
    }
}
