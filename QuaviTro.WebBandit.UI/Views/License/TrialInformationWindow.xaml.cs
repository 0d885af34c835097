using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.License
{
    /// <summary>
    /// Interaction logic for TrialInformationWindow.xaml
    /// </summary>
    public partial class TrialInformationWindow : MetroWindow
    {
        /// <summary>
        /// Trial licence window: the licence, and buy, change licence, exit and close, bound to the
        /// shared TrialInformationViewModel.
        /// </summary>
        public TrialInformationWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().TrialInformationViewModel;
        }
    }
}
