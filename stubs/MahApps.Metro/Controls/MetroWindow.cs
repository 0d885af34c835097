// Stand-in for the MahApps.Metro window library, which no registry serves here: only the members this tree calls, written from its callers.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// The program's window type: a plain WPF window, usable from XAML as controls:MetroWindow.
    /// </summary>
    public class MetroWindow : Window
    {
    }
}
