/*
 * A result view model for a CSharpScriptTool. It keeps the tool passed to the constructor and
 * exposes a bindable MainImage and a collection of ImageInfo entries.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using BraviLio.Common.WPF.Core;
using BraviLio.Common.WPF;
using BraviLio.Tool;
using static BraviLio.Common.WPF.TransformUtility;

namespace BraviLio.Tool.UI.ViewModel
{
    public class CSharpScriptToolResultViewModel : ObservableObject
    {
        private CSharpScriptTool Tool = null!;

        public CSharpScriptToolResultViewModel(CSharpScriptTool tool)
        {
            Tool = tool;
        }

        public ImageSource MainImage { get => GetProperty<ImageSource>(); set => SetProperty(value); }
        /// <summary>
        /// This list is get-only and created once, so bindings always see the same instance;
        /// callers fill or clear it rather than replace it.
        /// </summary>
        public ObservableCollection<ImageInfo> ImageList { get; } = new();
    }
}
