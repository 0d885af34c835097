using System;
using System.Linq;
using System.Windows;
using MahApps.Metro.Controls;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.UI.ViewModels;

namespace QuaviTro.WebBandit.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for ShowArtifactsWindow.xaml
    /// </summary>
    public partial class ShowArtifactsWindow : MetroWindow
    {
        /// <summary>
        /// Lists the artifacts mined so far by the miner whose Settings.Id is minerId. First throws
        /// when no miner has that Id; the ViewArtifacts command logs it and opens no window.
        /// </summary>
        public ShowArtifactsWindow(Guid minerId)
        {
            InitializeComponent();
            var miner = Locator<MainViewModel>.Value.Miners.First(m => m.Settings.Id == minerId);
            Title = string.Format("{0} Artifacts", miner.Settings.DisplayName);
            DataContext = miner.ViewModel.MinedArtifacts;
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
