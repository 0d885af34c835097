using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuaviTro.WebBandit.UI.Views.License
{
    /// <summary>
    /// Interaction logic for LicenseActivationWindow.xaml
    /// </summary>
    public partial class LicenseActivationWindow
    {
        /// <summary>
        /// License activation window
        /// </summary>
        public LicenseActivationWindow()
        {
            InitializeComponent();
            // Every double click inside this window is marked handled, so handlers later in the
            // routed event path never act on it.
            MouseDoubleClick += (sender, args) => args.Handled = true;
            // Command states are requeried on opening, so bound command buttons show current
            // CanExecute results without waiting for user input.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
