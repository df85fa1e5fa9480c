/*
 * Binds a string template tool's text to the UI. Null or empty input is shown but not written to
 * the tool, which keeps its previous template.
 */
using BraviLio.Common.WPF.Core;

namespace BraviLio.Tool.UI.ViewModel
{
    public class StringTemplateToolViewModel : ObservableObject
    {
        private StringTemplateTool _tool;

        public StringTemplateToolViewModel(StringTemplateTool tool)
        {
            _tool = tool;
            TemplateText = _tool.Template;
        }

        public string TemplateText
        {
            get => GetProperty<string>();
            set
            {
                SetProperty(value);
                if (!string.IsNullOrEmpty(value))
                {
                    _tool.Template = value;
                }
            }
        }
    }
}
