using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for DocumentGalleryWindow.xaml
    /// </summary>
    public partial class DocumentGalleryWindow : MetroWindow
    {
        /// <summary>
        /// Document gallery window: the folder, the theme and the create command of the shared
        /// DocumentGalleryViewModel.
        /// </summary>
        public DocumentGalleryWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().DocumentGalleryViewModel;
        }
    }
}
