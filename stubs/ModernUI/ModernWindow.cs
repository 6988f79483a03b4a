// Stand-in for the ModernUI.WPF package (assembly FirstFloor.ModernUI), which NuGet does not
// serve here. ModernWindow is a plain WPF Window: no styles, no theme, no other controls.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]

namespace FirstFloor.ModernUI.Windows.Controls
{
    /// <summary>
    /// A plain window, used as mui:ModernWindow in XAML.
    /// </summary>
    public class ModernWindow : Window
    {
    }
}

namespace FirstFloor.ModernUI.Windows.Navigation
{
    /// <summary>
    /// Only makes the Navigation namespace exist; nothing uses it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
