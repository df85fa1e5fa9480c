// Stand-in for the HelixToolkit.Wpf.SharpDX XAML namespace mapping.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf/SharpDX", "HelixToolkit.Wpf.SharpDX")]
