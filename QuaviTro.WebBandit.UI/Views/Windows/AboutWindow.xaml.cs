using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : MetroWindow
    {
        /// <summary>
        /// About window: credits, version and the buy button, bound to the shared AboutViewModel.
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().AboutViewModel;
        }
    }
}
