// Stand-in for the MaterialDesignThemes XAML namespace mapping (prefix "materialDesign" in the
// XAML files).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
