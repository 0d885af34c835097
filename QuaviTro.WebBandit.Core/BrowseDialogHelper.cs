using System.Windows.Forms;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// Asks the user for a folder.
    /// </summary>
    public static class BrowseDialogHelper
    {
        /// <summary>
        /// Shows the folder browser and returns the chosen folder, or null when the user cancels.
        /// </summary>
        public static string GetFolderPath()
        {
            using (var dialog = new FolderBrowserDialog { ShowNewFolderButton = true })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
