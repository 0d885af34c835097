using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.License
{
    /// <summary>
    /// Interaction logic for AdvertiseTrialLimitationsWindow.xaml
    /// </summary>
    public partial class AdvertiseTrialLimitationsWindow : MetroWindow
    {
        /// <summary>
        /// Trial limitations window: the trial's length and days left, and the buy button, bound to
        /// the shared AdvertiseTrialLimitationsViewModel.
        /// </summary>
        public AdvertiseTrialLimitationsWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().AdvertiseTrialLimitationsViewModel;
        }
    }
}
