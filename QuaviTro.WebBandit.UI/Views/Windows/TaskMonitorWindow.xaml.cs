using MahApps.Metro.Controls;

namespace QuaviTro.WebBandit.UI.Views.Windows
{
    /// <summary>
    /// Interaction logic for TaskMonitorWindow.xaml
    /// </summary>
    public partial class TaskMonitorWindow : MetroWindow
    {
        /// <summary>
        /// Task monitor window; its opener sets a TaskMonitorViewModel as the DataContext and
        /// closes it when the task ends.
        /// </summary>
        public TaskMonitorWindow()
        {
            InitializeComponent();
        }
    }
}
