using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ProxyWindow.xaml
    /// </summary>
    public partial class ProxyWindow : MetroWindow
    {
        /// <summary>
        /// Proxy window: edits the project's proxy settings through the shared ProxyViewModel.
        /// </summary>
        public ProxyWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().ProxyViewModel;
        }
    }
}
