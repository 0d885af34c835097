// Stand-in for the MahApps.Metro window library, which no registry serves here: only the members this tree calls, written from its callers.
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>
    /// Shows messages over a window.
    /// </summary>
    public static class DialogManager
    {
        /// <summary>
        /// Shows the message in a message box owned by the window (unowned when the window is null)
        /// and returns once the user has closed it.
        /// </summary>
        public static Task ShowMessageAsync(MetroWindow window, string title, string message)
        {
            if (window == null) MessageBox.Show(message, title);
            else MessageBox.Show(window, message, title);
            return Task.CompletedTask;
        }
    }
}
