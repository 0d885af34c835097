using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.UI.ViewModels;
using MahApps.Metro.Controls;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.UI.Core;

namespace QuaviTro.WebBandit.UI.Views
{
    [LicenseProvider(typeof(WebMinerLicenseProvider))]
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// The interface layout
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // This runs right after InitializeComponent, so the command bindings declared in XAML
            // already exist when application start-up logic runs.
            Commands.ApplicationStart();
        }

        /// <summary>
        /// After the window had finished loading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnContentRendered(object sender, EventArgs e)
        {
            // The start-up flag lives on the shared view model, not on the window. A second
            // MainWindow instance would therefore skip activation once it has succeeded.
            var mainViewModel = new ViewModelLocator().ApplicationViewModel;
            if (mainViewModel.HasStarted)
                return;
            
            //license enforcement
            try
            {
                // The callback passes null where the closing handler passes its CancelEventArgs,
                // so the exit action must accept a missing argument.
                SoftwareActivation.ActivateSoftware(() => Commands.ExitCommandAction(null), false);
                // This is set only after activation returns without throwing, so a failed check
                // leaves it false and activation runs again on the next render.
                mainViewModel.HasStarted = true;
            }
            catch (Exception ex)
            {
                // Any activation failure is logged and then ends the application rather than
                // leaving the window usable.
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                // Shutdown is requested from inside the render handler, so closing events still
                // fire and reach MainWindow_OnClosing.
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// After the window is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((App)Application.Current).StartScheduler();
            ((App)Application.Current).RegisterPing();
        }

        /// <summary>
        /// Before the application is forced to close by user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            try
            {
                // Tray minimising is switched off before the exit action runs, and the exit action
                // then receives the closing args.
                Commands.ConfigureMinimizingToSystemTray(false);
                // e is handed on, so the exit action can decide whether the close proceeds.
                Commands.ExitCommandAction(e);
            }
            catch (Exception exc)
            {
                // Exceptions are only logged here, so a failure during exit handling does not stop
                // the window from closing unless e.Cancel was already set.
                Locator<DataRegistrar>.Value.SystemLog(exc.ToString());
            }
        }

        /// <summary>
        /// New command execute action
        /// </summary>
        private void NewCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.NewCommandAction(sender, e);
        }

        /// <summary>
        /// New command can execute action
        /// </summary>
        private void NewCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.NewCanExecuteCommandAction(sender, e);
        }

        /// <summary>
        /// Stop command execute action
        /// </summary>
        private void StopCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.StopCommandAction(sender, e);
        }

        /// <summary>
        /// Stop command can execute action
        /// </summary>
        private void StopCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.StopCanExecuteCommandAction(sender, e);
        }


        /// <summary>
        /// Save command execute action
        /// </summary>
        private void SaveCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.SaveCommandAction(sender, e);
        }

        /// <summary>
        /// Save command can execute action
        /// </summary>
        private void SaveCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.SaveCanExecuteCommandAction(sender, e);
        }

        /// <summary>
        /// Run command execute action
        /// </summary>
        private void RunCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.RunCommandAction(sender, e);
        }

        /// <summary>
        /// Run command can execute action
        /// </summary>
        private void RunCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.RunCanExecuteCommandAction(sender, e);
        }

        /// <summary>
        /// Pause command execute action
        /// </summary>
        private void PauseCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.PauseCommandAction(sender, e);
        }

        /// <summary>
        /// Pause command can execute action
        /// </summary>
        private void PauseCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.PauseCanExecuteCommandAction(sender, e);
        }

        /// <summary>
        /// Open command execute action
        /// </summary>
        private void OpenCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.OpenCommandAction(sender, e);
        }

        /// <summary>
        /// Open command can execute action
        /// </summary>
        private void OpenCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.OpenCanExecuteCommandAction(sender, e);
        }

        /// <summary>
        /// Help command execute action
        /// </summary>
        private void HelpCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.HelpCommandAction(sender, e);
        }

        /// <summary>
        /// Help command can execute action
        /// </summary>
        private void HelpCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.HelpCanExecuteCommandAction(sender, e);
        }

        /// <summary>
        /// Send run command
        /// </summary>
        private void SoftRunCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Soft run executes the same action as Play and differs only in its CanExecute rule.
            Commands.RunCommandAction(sender, e);
        }

        /// <summary>
        /// Allow run command
        /// </summary>
        private void SoftRunCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // This uses the resume-aware check instead of RunCanExecuteCommandAction, which Play
            // uses.
            Commands.RunResumeCanExecuteCommandAction(sender, e);
        }

        /// <summary>
        /// Activate license command execute action
        /// </summary>
        private void ActivateSoftwareCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Commands.ActivateSoftwareCommandAction(sender, e);
        }

        /// <summary>
        /// Activate license command can execute action
        /// </summary>
        private void ActivateSoftwareCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Commands.ActivateSoftwareCanExecuteCommandAction(sender, e);
        }
    }
}
