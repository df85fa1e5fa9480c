/*
 * Represents one node in a tree of pins. Each node has a name, pin kind, data type and path, plus
 * a child collection and a parent link, so the view can show nested pins.
 */
using System;
using System.Collections.ObjectModel;
using BraviLio.Core;
using BraviLio.Common.WPF.Core;



namespace BraviLio.Tool.UI.ViewModel
{
    public class PinsViewModel : ObservableObject
    {
        /// <summary>
        /// 文本
        /// </summary>
        public string TextName
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public PinType PinType 
        {
            get => GetProperty<PinType>();
            set => SetProperty(value);
        }

        /// <summary>
        /// 视觉数据类型
        /// </summary>
        public Type Type
        {
            get => GetProperty<Type>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Path
        /// </summary>
        public string Path
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        /// <summary>
        /// The collection starts empty; adding a child here does not set the child's Parent, so the
        /// caller must assign it to keep both links consistent.
        /// </summary>
        public ObservableCollection<PinsViewModel> Childern { get; set; } = new ObservableCollection<PinsViewModel>();

        /// <summary>
        /// 父节点
        /// </summary>
        public PinsViewModel Parent { get; set; }

        public PinsViewModel(string name)
        {
            TextName = name;
        }

        public PinsViewModel()
        {

        }
    }
}
