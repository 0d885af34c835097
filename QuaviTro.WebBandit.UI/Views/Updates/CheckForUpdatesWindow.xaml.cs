using System.Threading.Tasks;
using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.Updates
{
    /// <summary>
    /// Interaction logic for CheckForUpdatesWindow.xaml
    /// </summary>
    public partial class CheckForUpdatesWindow : MetroWindow
    {
        /// <summary>
        /// Asks the update service once the window is loaded. The check blocks its thread, so it
        /// runs off the UI thread and the window shows "Checking" meanwhile.
        /// </summary>
        public CheckForUpdatesWindow()
        {
            InitializeComponent();
            var viewModel = new ViewModelLocator().CheckForUpdatesViewModel;
            DataContext = viewModel;
            // Set here too, so the window does not show an earlier answer before the check begins.
            viewModel.NewVersionAvailable = false;
            viewModel.CheckingForUpdates = true;
            Loaded += async (sender, args) => await Task.Run(() => viewModel.CheckForUpdatesNow());
        }
    }
}
