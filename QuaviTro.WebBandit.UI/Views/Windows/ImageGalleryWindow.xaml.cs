using MahApps.Metro.Controls;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ImageGalleryWindow.xaml
    /// </summary>
    public partial class ImageGalleryWindow : MetroWindow
    {
        /// <summary>
        /// Image gallery window: the folder, the theme and the create command of the shared
        /// ImageGalleryViewModel.
        /// </summary>
        public ImageGalleryWindow()
        {
            InitializeComponent();
            DataContext = new ViewModelLocator().ImageGalleryViewModel;
        }
    }
}
