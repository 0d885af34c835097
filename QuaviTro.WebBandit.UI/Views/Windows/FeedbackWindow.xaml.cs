using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for FeedbackWindow.xaml
    /// </summary>
    public partial class FeedbackWindow : MetroWindow
    {
        /// <summary>
        /// Feedback window: the ticket fields of the shared FeedbackViewModel.
        /// </summary>
        public FeedbackWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().FeedbackViewModel;
        }
    }
}
