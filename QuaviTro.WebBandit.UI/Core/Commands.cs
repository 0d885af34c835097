/*
 * Runs the application's commands from static members: loading and saving project documents,
 * starting, pausing, resuming and stopping a crawl, exporting mined artifacts, and opening windows
 * or browser pages. Routed commands are paired with public Executed and CanExecute handlers. The
 * other commands are GenericCommand instances, each built on first use from an action and an
 * availability check. Each command's availability depends on the MiningState held on the main view
 * model's Activity, which the CanExecute handlers read. A run's cancellation source and the state
 * asked for by Pause or Stop sit in static fields, and RunCommandAction reads them once the
 * crawling task ends; shared models are reached through Locator<T>.Value, so every method works on
 * the same project and view model instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using QuaviTro.Framework.Connectivity;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Validation;
using QuaviTro.WebBandit.Core;
using QuaviTro.WebBandit.Domain;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.License.Validation;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Storage;
using QuaviTro.WebBandit.Models;
using QuaviTro.WebBandit.Models.Models;
using QuaviTro.WebBandit.Models.ValueTypes;
using QuaviTro.WebBandit.UI.Core;
using QuaviTro.WebBandit.UI.Resources;
using QuaviTro.WebBandit.UI.ViewModels;
using QuaviTro.WebBandit.UI.Views.Windows;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace QuaviTro.WebBandit.UI.Core
{
    /// <summary>
    /// Being static, the class keeps one set of run state for the whole process. The CanExecute
    /// handlers keep Run disabled while a run is Running or Paused, so a new run is not started
    /// over a live one.
    /// </summary>
    public static class Commands
    {
       #region Private Fields

        /// <summary>
        /// Each routed command is created once with the same name and text. Its handlers are the
        /// public methods further down, whose signatures match ExecutedRoutedEventHandler and
        /// CanExecuteRoutedEventHandler.
        /// </summary>
        private static readonly ICommand  RunCommand = new RoutedUICommand("Run", "Run", typeof(Commands));
        private static readonly ICommand  ResumeCommand = new RoutedUICommand("Resume", "Resume", typeof(Commands));
        private static readonly ICommand  NewCommand = new RoutedUICommand("New", "New", typeof(Commands));
        private static readonly ICommand  OpenCommand = new RoutedUICommand("Open", "Open", typeof(Commands));
        private static readonly ICommand  SaveCommand = new RoutedUICommand("Save", "Save", typeof(Commands));
        private static readonly ICommand  PauseCommand = new RoutedUICommand("SaveAs", "SaveAs", typeof(Commands));
        private static readonly ICommand  StopCommand = new RoutedUICommand("Stop", "Stop", typeof(Commands));
        private static readonly ICommand  HelpCommand = new RoutedUICommand("Help", "Help", typeof(Commands));
        private static readonly ICommand  ActivateSoftwareCommand = new RoutedUICommand("ActivateSoftware", "ActivateSoftware", typeof(Commands));
        /// <summary>
        /// Backing fields for the GenericCommand properties; each stays null until its property is
        /// first read.
        /// </summary>
        private static ICommand _showSearchActionContentCommand;
        private static ICommand _browserNavigateCommand;
        private static ICommand _saveAsCommand;
        private static ICommand _exitCommand;
        private static ICommand _aboutCommand;
        private static ICommand _clearResults;
        private static ICommand _enableResults;
        private static ICommand _disableResults;
        private static ICommand _exportArtifacts;
        private static ICommand _buyActivationKey;
        private static ICommand _buildImageGallery;
        private static ICommand _buildDocumentGallery;
        private static ICommand _checkForUpdates;
        private static ICommand _updateSoftware;
        private static ICommand _quickStartGuideCommand;
        private static ICommand _supportForumCommand;
        private static ICommand _viewArtifactsCommand;
        private static ICommand _submitFeedbackCommand;

        /// <summary>
        /// Replaced by a new source at the start of every run. Pause and Stop cancel through it,
        /// and before the first run has created one they do nothing.
        /// </summary>
        private static CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Token copied from the current source and handed both to Task.Factory.StartNew and to
        /// MinerManager.Run.
        /// </summary>
        private static CancellationToken _cancellationToken;
        /// <summary>
        /// The last started crawl; RunCommandAction inspects its status after awaiting it.
        /// </summary>
        private static Task _crawlingTask;
        /// <summary>
        /// True only while ClearResultsAction runs, which makes SearchOutputCanExecute report
        /// false.
        /// </summary>
        private static bool _clearingResults;
        /// <summary>
        /// Set by SaveAsCommandAction around its call to SaveCommandAction, so the save dialog
        /// appears even when the project already has a file path.
        /// </summary>
        private static bool _isSaveAsAction;
        /// <summary>
        /// Tray icon, present only while minimizing to the tray is switched on and null otherwise.
        /// </summary>
        private static NotifyIcon _notifyIcon;
        /// <summary>
        /// Holds the state asked for by Pause (Paused) or Stop (Ready) while a run is live.
        /// RunCommandAction applies it after the crawl returns and sets it back to null; null means
        /// no such request was made.
        /// </summary>
        private static MiningState? _requestedActionState;
        /// <summary>
        /// Full path of the defaults document under the working directory's Data folder. It is used
        /// when no project file is given, and as the fallback when a load fails.
        /// </summary>
        private static readonly string DefaultSettingsDocument = string.Format("{0}\\Data\\defaults.dat", DirectoryExtensions.GetApplicationWorkingDirectory());
        #endregion

        #region Constructors
        /// <summary>
        /// Registers a class-level binding for each routed command of this class; the bindings
        /// carry no Executed or CanExecute handlers of their own.
        /// </summary>
        static Commands()
        {
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(RunCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(ResumeCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(NewCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(OpenCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(SaveCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(PauseCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(StopCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(HelpCommand));
            CommandManager.RegisterClassCommandBinding(typeof(Commands), new CommandBinding(ActivateSoftwareCommand));
        }
        #endregion
       #region Properties

        /// <summary>
        /// Each GenericCommand property builds its command on the first read and returns that same
        /// instance afterwards. The second constructor argument is either true or a method that
        /// decides whether the command can run.
        /// </summary>
        public static ICommand ShowSearchActionContent
        {
            get
            {
                return _showSearchActionContentCommand ??
                       (_showSearchActionContentCommand = new GenericCommand(ShowSearchActionContentCommandAction, true));
            }
        }

        public static ICommand BrowserNavigate
        {
            get { return _browserNavigateCommand ?? (_browserNavigateCommand = new GenericCommand(BrowserNavigateCommandAction, true)); }
        }

        public static ICommand SaveAs
        {
            get { return _saveAsCommand ?? (_saveAsCommand = new GenericCommand(SaveAsCommandAction, true)); }
        }

        public static ICommand Exit
        {
            get { return _exitCommand ?? (_exitCommand = new GenericCommand(ExitCommandAction, true)); }
        }

        public static ICommand ShowAbout
        {
            get { return _aboutCommand ?? (_aboutCommand = new GenericCommand(ShowAboutCommandAction, true)); }
        }

        /// <summary>
        /// The routed command properties return the instances created in the static readonly
        /// fields.
        /// </summary>
        public static ICommand Run
        {
            get { return RunCommand; }
        }

        public static ICommand Resume
        {
            get { return ResumeCommand; }
        }

        public static ICommand New
        {
            get { return NewCommand; }
        }

        public static ICommand Open
        {
            get { return OpenCommand; }
        }

        public static ICommand Save
        {
            get { return SaveCommand; }
        }

        public static ICommand Pause
        {
            get { return PauseCommand; }
        }

        public static ICommand Stop
        {
            get { return StopCommand; }
        }

        public static ICommand Help
        {
            get { return HelpCommand; }
        }

        public static ICommand ActivateSoftware
        {
            get { return ActivateSoftwareCommand; }
        }

        public static ICommand BuyActivationKey
        {
            get { return _buyActivationKey ?? (_buyActivationKey = new GenericCommand(BuyActivationKeyCommandAction, true)); }
        }

        /// <summary>
        /// Clear is offered only when no run is Running and no clear is in progress, as decided by
        /// SearchOutputCanExecute.
        /// </summary>
        public static ICommand ClearResults
        {
            get { return _clearResults ?? (_clearResults = new GenericCommand(ClearResultsAction, SearchOutputCanExecute)); }
        }

        /// <summary>
        /// Disable and Enable use opposite checks. With both result views shown only Disable is
        /// available, with both hidden only Enable is, and with one of each both are.
        /// </summary>
        public static ICommand DisableResults
        {
            get { return _disableResults ?? (_disableResults = new GenericCommand(DisableResultsAction, DisableResultsCanExecute)); }
        }

        public static ICommand EnableResults
        {
            get { return _enableResults ?? (_enableResults = new GenericCommand(EnableResultsAction, EnableResultsCanExecute)); }
        }

        /// <summary>
        /// Export is blocked only while a run is Running, so a Paused run can be exported.
        /// </summary>
        public static ICommand ExportArtifacts
        {
            get { return _exportArtifacts ?? (_exportArtifacts = new GenericCommand(ExportArtifactsAction, ExportArtifactsCanExecute)); }
        } 
        
        /// <summary>
        /// Both gallery commands check the Activity view model reached through its own locator, not
        /// through the main view model.
        /// </summary>
        public static ICommand BuildImageGallery
        {
            get { return _buildImageGallery ?? (_buildImageGallery = new GenericCommand(BuildImageGalleryAction, BuildImageGalleryCanExecute)); }
        } 

        public static ICommand BuildDocumentGallery
        {
            get { return _buildDocumentGallery ?? (_buildDocumentGallery = new GenericCommand(BuildDocumentGalleryAction, BuildDocumentGalleryCanExecute)); }
        }

        /// <summary>
        /// The update check and update download commands have checks that always return true, so
        /// they are available in every state.
        /// </summary>
        public static ICommand CheckForUpdates
        {
            get { return _checkForUpdates ?? (_checkForUpdates = new GenericCommand(CheckForUpdatesAction, CheckForUpdatesCanExecute)); }
        }

        public static ICommand UpdateSoftwareCommand
        {
            get { return _updateSoftware ?? (_updateSoftware = new GenericCommand(UpdateSoftwareAction, UpdateSoftwareCanExecute)); }
        }

        public static ICommand GotoQuickStartGuideCommand
        {
            get { return _quickStartGuideCommand ?? (_quickStartGuideCommand = new GenericCommand(QuickStartGuideAction, QuickStartGuideCanExecute)); }
        }

        public static ICommand GotoSupportForumCommand
        {
            get { return _supportForumCommand ?? (_supportForumCommand = new GenericCommand(SupportForumAction, SupportForumActionCanExecute)); }
        }

        public static ICommand ViewArtifacts
        {
            get { return _viewArtifactsCommand ?? (_viewArtifactsCommand = new GenericCommand(ViewArtifactsAction, ViewArtifactsActionCanExecute)); }
        }

        public static ICommand SubmitFeedbackForumCommand
        {
            get { return _submitFeedbackCommand ?? (_submitFeedbackCommand = new GenericCommand(SubmitFeedbackAction, SubmitFeedbackActionCanExecute)); }
        }
        #endregion
        #region Commands

        /// <summary>
        /// Loads In a Configuration Document With Ui State and Configures Minimizing the
        /// Software to the System Tray.
        /// </summary>
        public static void ApplicationStart()
        {
            try
            {
                // Only subscribes to the tray setting's event here; the icon itself is created
                // when that event fires.
                InitializeNotifyIcon();
                string path;
                // Element zero is the program itself, so element one is the first user argument.
                // It is taken as the project only when a file exists at that path; a missing path
                // falls back silently to the defaults document.
                var commandLineArgs = Environment.GetCommandLineArgs();
                if (commandLineArgs.Length > 1 && File.Exists(commandLineArgs[1]))
                {
                    path = commandLineArgs[1];
                }
                else
                {
                    path = DefaultSettingsDocument;
                }
                SetupProject(path);
            }
            catch (Exception exception)
            {
                // Startup errors are written to the system log and not rethrown.
                Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
            }
        }

        /// <summary>
        /// Creates Initial UI State and Loads In A Configuration Document.
        /// </summary>
        /// <param name="projectPath"></param>
        public static void SetupProject(string projectPath)
        {
            try
            {
                // Setup Graphical User Inteface
                var mainModel = Locator<MainViewModel>.Value;
                // The given path is mapped by PathHelper before loading, but the fallback check
                // below compares the unmapped path.
                var applicationFilePath = PathHelper.GetApplicationPath(projectPath);
                // Activity, crawl details, info bar, event log and every miner are cleared first,
                // so nothing from the previous project remains after the load.
                mainModel.Activity.Clear();
                mainModel.CrawlingDetails.Clear();
                mainModel.Infobar.Clear();
                mainModel.EventLog.Clear();

                foreach (var miner in mainModel.Miners)
                {
                    miner.Clear();
                }

                // Load Document
                var isLoaded = LoadDocument(applicationFilePath);

                // If Document Loading Failed, Then Load Defaults
                if (!isLoaded && string.Compare(projectPath, DefaultSettingsDocument, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    // A failed load falls back to defaults, except when defaults were what failed,
                    // so a broken defaults file is tried only once. LoadProject has already
                    // cleared the project model on failure.
                    LoadDocument(DefaultSettingsDocument);
                }

                // Prepare the Graphical User Interface
                mainModel.SetupInitialUiState();

                // Reset Statistics
                var statisticsModel = Locator<StatisticsViewModel>.Value;
                // Statistics from any earlier run are reset so the newly loaded project starts
                // from zero.
                statisticsModel.Clear();
            }
            catch (Exception exception)
            {
                Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
            }
        }
        #endregion

        #region Action Methods
        /// <summary>
        /// Loads a project file into the shared ProjectModel and the miners, then sets the window
        /// title. It returns false when the file yields no project or loading throws; a thrown
        /// error is also added to the event log.
        /// </summary>
        private static bool LoadDocument(string filename)
        {
            var project = Locator<ProjectModel>.Value;
            var mainModel = Locator<MainViewModel>.Value;
            var isLoadedSuccessfully = false;
            try
            {
                // A path ending in the defaults path is loaded without being assigned as the
                // project's FilePath. Any other file becomes the project's FilePath.
                if (filename.EndsWith(DefaultSettingsDocument, StringComparison.OrdinalIgnoreCase))
                {
                     isLoadedSuccessfully = LoadProject(filename);
                }
                else
                {
                    isLoadedSuccessfully = LoadProject(filename, true);
                }
                
                if (isLoadedSuccessfully)
                {
                    // The title is plain for defaults and otherwise carries the file name without
                    // its extension; for example, a project at C:\work\shop.wmr gives "Web Miner -
                    // shop".
                    mainModel.MainTitle = filename.EndsWith(DefaultSettingsDocument, StringComparison.OrdinalIgnoreCase) ? "Web Miner" : string.Format("Web Miner - {0}", GetFilenameWithoutExtension(project.FilePath));
                }
            }
            catch (Exception exception)
            {
                mainModel.EventLog.Add(new EventEntry(EventType.Error, exception.Message));
                Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
            }
            return isLoadedSuccessfully;
        }

        /// <summary>
        /// Reads the document through LocalStorageManager, and a null result counts as failure. On
        /// success, the shared ProjectModel is cleared and refilled in place, so every holder of
        /// Locator&lt;ProjectModel&gt;.Value sees the new values.
        /// </summary>
        private static bool LoadProject(string path, bool setPath = false)
        {
            var project = new LocalStorageManager().GetObject<ProjectModel>(path, false);
            if (project != null)
            {
                var mainModel = Locator<MainViewModel>.Value;
                var projectModel = Locator<ProjectModel>.Value;
                projectModel.Clear();
                projectModel.Update(project);
                // Every miner reads from the loaded project's MinerData, the same store that
                // SaveMiningDocument writes to.
                UpdateMinersFromProject(mainModel, project);
                if (setPath)
                {
                    // FilePath is set after Update, so the path just loaded wins over anything
                    // Update copied.
                    projectModel.FilePath = path;
                }
                return true;
            }
            // On failure, the shared project is cleared rather than left holding the previous
            // project's values.
            Locator<ProjectModel>.Value.Clear();
            return false;
        }

        private static void UpdateMinersFromProject(MainViewModel mainModel, ProjectModel project)
        {
            foreach (var miner in mainModel.Miners)
            {
                miner.LoadFrom(project.MinerData);
            }
        }
        
        /// <summary>
        /// Writes mined artifacts as CSV to ResultsFilename: one header row of miner display names,
        /// then one row per index with each miner's artifact at that index in its own column. With
        /// miner A holding two artifacts and miner B holding one, the output is A,B then "a1","b1"
        /// then "a2", with B's last cell left empty.
        /// </summary>
        private static void SaveArtifacts()
        {
            var mainModel = Locator<MainViewModel>.Value;
            if (mainModel.Miners != null)
            {
                Action<StreamWriter> saveArtifactsToCsv = stream =>
                {
                    var miners = mainModel.Miners.ToList();
                    // Each miner is compared by reference with the last one, to choose between a
                    // comma and a line break after its cell.
                    var lastMiner = miners.Last();
                    miners.ForEach(miner =>
                    {
                        stream.Write(miner.Settings.DisplayName);
                        stream.Write((miner != lastMiner) ? "," : "\n");
                    });

                    // The row count is the largest artifact count among the miners; shorter
                    // columns are padded with empty cells.
                    var max = miners.Max(miner => miner.ViewModel.MinedArtifacts.Artifacts.Count);
                    for (var i = 0; i < max; i++)
                    {
                        miners.ForEach(miner =>
                        {
                            var artifacts = miner.ViewModel.MinedArtifacts.Artifacts;
                            if (i < artifacts.Count)
                            {
                                stream.Write("\"{0}\"", artifacts[i]);
                            }
                            stream.Write((miner != lastMiner) ? "," : "\n");
                        });
                    }
                };
                // LocalStorageManager supplies a StreamWriter for the results file and passes it
                // to the lambda above.
                new LocalStorageManager().SaveStream(mainModel.FileDetails.ResultsFilename, saveArtifactsToCsv);
            }
        }

        /// <summary>
        /// Copies every miner's state into the project's MinerData, then writes the project to its
        /// FilePath and updates the title. Callers set FilePath first. Errors go to both the event
        /// log and the system log, and the title is then left unchanged.
        /// </summary>
        private static void SaveMiningDocument()
        {
            var mainModel = Locator<MainViewModel>.Value;
            try
            {
                var project = Locator<ProjectModel>.Value;
                foreach (var miner in mainModel.Miners)
                {
                    miner.SaveTo(project.MinerData);
                }
                new LocalStorageManager().SaveObject(project.FilePath, project, false);
                mainModel.MainTitle = string.Format("Web Miner - {0}", GetFilenameWithoutExtension(project.FilePath));
            }
            catch (Exception exception)
            {
                mainModel.EventLog.Add(new EventEntry(EventType.Error, exception.Message));
                Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
            }
        }

        /// <summary>
        /// Returns an empty string for null or blank input, which the save dialogs then use as
        /// their initial name when nothing has been saved yet.
        /// </summary>
        private static string GetFilenameWithoutExtension(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            var filename = Path.GetFileName(path);
            // Only the extension is dropped. For example, "my.project.wmr" gives "my.project".
            filename = Path.GetFileNameWithoutExtension(filename);
            return filename;
        }

        /// <summary>
        /// Only subscribes; the icon itself is created when UiSettingsModel raises
        /// ConfigureMinimizingToSystemTray with true.
        /// </summary>
        private static void InitializeNotifyIcon()
        {
            var settings = Locator<UiSettingsModel>.Value;
            settings.ConfigureMinimizingToSystemTray += ConfigureMinimizingToSystemTray;
        }

        /// <summary>
        /// Configures the Minimization to the System Tray
        /// </summary>
        /// <param name="configure"></param>
        public static void ConfigureMinimizingToSystemTray(bool configure)
        {
            // True creates a visible tray icon from the executable's own icon and hooks both
            // double-click and the main window's StateChanged. False undoes both and disposes the
            // icon, and does nothing when no icon exists.
            if (configure)
            {
                try
                {
                    var assemblyLocation = Assembly.GetExecutingAssembly().Location;
                    // The icon is made only when the assembly has a file location; otherwise
                    // nothing is created and nothing is logged.
                    if (!string.IsNullOrWhiteSpace(assemblyLocation))
                    {
                        _notifyIcon = new NotifyIcon
                        {
                            Icon = Icon.ExtractAssociatedIcon(assemblyLocation),
                            Visible = true,
                            Text = "Web Miner - The ultimate web mining and research software"
                        };
                        _notifyIcon.DoubleClick += NotifyIconDoubleClick;
                        Application.Current.MainWindow.StateChanged += OnMainWindowStateChanged;
                    }
                }
                catch (Exception exception)
                {
                    Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error,
                        "Could not establish notification icon."));
                    Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
                }
            }
            else if (_notifyIcon != null)
            {
                // Handlers are detached before disposal, so the main window no longer calls
                // OnMainWindowStateChanged once the icon is gone.
                _notifyIcon.DoubleClick -= NotifyIconDoubleClick;
                Application.Current.MainWindow.StateChanged -= OnMainWindowStateChanged;
                _notifyIcon.Dispose();
                _notifyIcon = null;
            }
        }

        /// <summary>
        /// Hides the window on minimize only while MinimizeToSystemTray is on, reading the setting
        /// afresh at each state change.
        /// </summary>
        private static void OnMainWindowStateChanged(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized &&
                        Locator<UiSettingsModel>.Value.MinimizeToSystemTray)
            {
                Application.Current.MainWindow.Hide();
            }
        }

        private static void NotifyIconDoubleClick(object sender, EventArgs args)
        {
            // Show comes first and then the state returns to Normal, which brings a hidden,
            // minimized window back on screen.
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Toggles other the Conent Shown When Clicking Navigation Button.
        /// </summary>
        /// <param name="parameter"></param>
        private static void ShowSearchActionContentCommandAction(object parameter)
        {
            // All four panels are hidden before one is shown, so at most one is visible, and a
            // value outside the four cases leaves all of them hidden. The parameter must be a
            // boxed SearchAction, or the cast throws.
            var viewModel = Locator<MainViewModel>.Value;
            viewModel.IsStatisticsContentVisible = false;
            viewModel.IsSourcesContentVisible = false;
            viewModel.IsMinersContentVisible = false;
            viewModel.IsSettingsContentVisible = false;

            switch ((SearchAction)parameter)
            {
                case SearchAction.Sources:
                    viewModel.IsSourcesContentVisible = true;
                    break;
                case SearchAction.Miners:
                    viewModel.IsMinersContentVisible = true;
                    break;
                case SearchAction.Settings:
                    viewModel.IsSettingsContentVisible = true;
                    break;
                case SearchAction.Statistics:
                    viewModel.IsStatisticsContentVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Navigates to the URL from the Browser
        /// </summary>
        /// <param name="parameter"></param>
        private static void BrowserNavigateCommandAction(object parameter)
        {
            // The URL is wrapped in quotation marks so the browser receives it as a single
            // argument, even when it contains spaces.
            var urlEnclosedInQuotationMarks = string.Format("\"{0}\"", parameter);
            Process.Start(BrowserHelpers.GetDefaultBrowserPath(), urlEnclosedInQuotationMarks);
        }

        /// <summary>
        /// Exits the Microsoft Windows Presentation Foundation Application.
        /// </summary>
        /// <param name="parameter"></param>
        public static void ExitCommandAction(object parameter)
        {
            // Passing nulls works because StopCommandAction reads only shared state, not its
            // arguments. Shutdown is called straight after, without waiting for the crawl task to
            // finish.
            StopCommandAction(null, null); //- Initiate Cancellation Token
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Opens the About Window
        /// </summary>
        /// <param name="parameter"></param>
        private static void ShowAboutCommandAction(object parameter)
        {
            // ShowDialog blocks until the window closes, and owning it by the main window keeps it
            // above that window.
            new AboutWindow
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }

        /// <summary>
        /// RoutedCommand: New
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void NewCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            var mainModel = Locator<MainViewModel>.Value;
            // ActivityDate is set whenever a run starts, so MinValue means no run has happened,
            // and only then is the save prompt skipped. Answering Yes always opens the save dialog
            // through SaveAsCommandAction, and cancelling that dialog still goes on to the reset.
            if (mainModel.Activity.ActivityDate != DateTime.MinValue)
            {
                var result = MessageBox.Show("Do you wish to save the current settings?", "Save", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    SaveAsCommandAction(null);
                }
            }
            // The defaults are loaded through SetupProject, which also clears all view state and
            // statistics.
            SetupProject(DefaultSettingsDocument);
        }
        
        /// <summary>
        /// RoutedCommand: Open
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OpenCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancelling the dialog leaves the current project as it is. A chosen file goes only
            // through LoadDocument, so the activity, event log and miner results are not cleared
            // first, unlike in SetupProject.
            var dlg = new OpenFileDialog
            {
                FileName = string.Empty,
                DefaultExt = string.Format(".{0}", FileViewModel.WebMinerFileExtension),
                Filter = FileViewModel.Filter
            };
            var result = dlg.ShowDialog();
            if (result == true)
            {
                LoadDocument(dlg.FileName);
            }
        }
        
        /// <summary>
        /// RoutedCommand: Save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SaveCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            var projectModel = Locator<ProjectModel>.Value;
            // A save dialog is shown when the project has no file yet or a Save As is in progress,
            // and cancelling it leaves both FilePath and the file unchanged. Otherwise the project
            // is written straight to FilePath.
            if (string.IsNullOrWhiteSpace(projectModel.FilePath) || _isSaveAsAction)
            {
                var filename = GetFilenameWithoutExtension(projectModel.FilePath);
                var dlg = new SaveFileDialog
                {
                    FileName = filename,
                    DefaultExt = string.Format(".{0}", FileViewModel.WebMinerFileExtension),
                    Filter = FileViewModel.Filter
                };
                var result = dlg.ShowDialog();
                if (result == true)
                {
                    // FilePath is set before SaveMiningDocument is called, because that method
                    // writes to FilePath.
                    projectModel.FilePath = dlg.FileName;
                    SaveMiningDocument();
                }
            }
            else
            {
                SaveMiningDocument();
            }
        }
        
        /// <summary>
        /// Conventional: Trigger SaveAs
        /// </summary>
        /// <param name="sender"></param>
        private static void SaveAsCommandAction(object sender)
        {
            // The flag is raised only for the duration of the call. The finally block lowers it
            // even when the dialog or the save throws, so a later plain Save is not turned into a
            // Save As.
            try
            {
                _isSaveAsAction = true;
                SaveCommandAction(sender, null);
            }
            finally 
            {
                _isSaveAsAction = false;
            }
        }
  
        /// <summary>
        /// RoutedCommand: Run
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static async void RunCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            // Internet Connectivity
            try
            {
                // With no connection, a dialog is shown and the command ends with the state
                // untouched. A failure in the check itself is logged, and the run goes ahead.
                if (!Internet.CheckForInternetConnection())
                {
                    // The main window is cast to MetroWindow, which DialogManager needs in order
                    // to host the message.
                    await DialogManager.ShowMessageAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, "Internet Connectivity", "An Internet Connection could not be detected therefore the search will be terminated. Please restore your Internet Connection and try again.");
                    return;
                }
            }
            catch (Exception exception)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, "Error occurred when checking for Internet Connectivity. Allowing Search to Proceed."));
                Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
            }

            // Run...
            try
            {
                // A fresh source is created for every run, so cancelling an earlier run's source
                // has no effect on this one.
                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationToken = _cancellationTokenSource.Token;

                var urlSourcesViewModel = Locator<SourcesViewModel>.Value;
                var mainModel = Locator<MainViewModel>.Value;
                // When resuming from Paused, pages already crawled become exclusions minus the
                // start URLs, which are compared as Uri values so the start URLs are visited
                // again. With crawled pages a, b and c and an include list of a, the exclusions
                // are b and c; any other state gives null.
                var exclusions = mainModel.Activity.IsRunning == MiningState.Paused
                        ? mainModel.CrawlingDetails.CrawledPages.Select(s => new Uri(s.Url))
                                .Except(urlSourcesViewModel.MiningSources.UrlsToInclude.Select(v => new Uri(v.Value)))
                                .ToList()
                                .Select(x => x.ToString())
                                .ToList()
                        : null;
                // Starting from Ready, Complete or Canceled wipes the previous crawled pages, run
                // times and info bar. A resume keeps them, so the history spans every segment of
                // the run.
                if (mainModel.Activity.IsRunning == MiningState.Ready || mainModel.Activity.IsRunning == MiningState.Complete || mainModel.Activity.IsRunning == MiningState.Canceled)
                {
                    mainModel.CrawlingDetails.CrawledPages.Clear();
                    mainModel.Activity.MiningRunTimes.Clear();
                    mainModel.Infobar.Clear();
                }
                mainModel.Activity.ActivityDate = DateTime.Now;
                mainModel.Activity.IsRunning = MiningState.Running;
                // Each start or resume adds its own MiningRunTime, which is later closed with an
                // end time and a final state.
                MiningRunTime miningRunTime = new MiningRunTime
                {
                    StartTime = DateTime.Now,
                    MiningState = mainModel.Activity.IsRunning
                };
                mainModel.Activity.MiningRunTimes.Add(miningRunTime);
                
                // Setup Miners, on a fresh run only: a resumed run (exclusions built) keeps the
                // miners' state
                if (exclusions == null)
                {
                    // SetupMiner and OnDigStart run for each miner in turn. A miner that throws is
                    // logged and skipped, and the others still start.
                    foreach (var miner in mainModel.Miners)
                    {
                        try
                        {
                            // Setups up the Miner
                            var project = Locator<ProjectModel>.Value;
                            miner.SetupMiner(project.EmailServerSettings, project.OutputSettings);
                            miner.OnDigStart();
                        }
                        catch (Exception exception)
                        {
                            Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, exception.Message));
                            Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
                        }
                    }
                }

                // The crawl runs on a task away from the UI thread, and awaiting it resumes the
                // rest of this method on the captured synchronization context.
                _crawlingTask = Task.Factory.StartNew(() => mainModel.MinerManager.Run(_cancellationToken, exclusions), _cancellationToken);
                await _crawlingTask;

                // Every miner gets OnDigEnd after the crawl returns, whether paused, stopped or
                // finished. Each call has its own try block, so one failure does not skip the
                // rest.
                foreach (var miner in mainModel.Miners)
                {
                    try
                    {
                        miner.OnDigEnd();
                    }
                    catch (Exception exception)
                    {
                        Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, exception.Message));
                        Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
                    }
                }

                mainModel.Infobar.UrlBeingProcessed = null;
                miningRunTime.EndTime = DateTime.Now;
                // A state requested by Pause or Stop takes priority over the task's own status and
                // is then cleared, so the next run starts with no request. For example, Pause
                // records Paused here, and the Resume check then allows resuming.
                if (_requestedActionState == MiningState.Paused ||
                    _requestedActionState == MiningState.Canceled ||
                    _requestedActionState == MiningState.Ready)
                {
                    // The run time and the activity both take the requested state, so the history
                    // and the live state agree.
                    miningRunTime.MiningState = _requestedActionState.Value;
                    mainModel.Activity.IsRunning = _requestedActionState.Value;
                    _requestedActionState = null;
                }
                else if (_crawlingTask.IsCanceled)
                {
                    miningRunTime.MiningState = MiningState.Canceled;
                    mainModel.Activity.IsRunning = MiningState.Canceled;
                }
                else if (_crawlingTask.IsCompleted)
                {
                    miningRunTime.MiningState = MiningState.Complete;
                    mainModel.Activity.IsRunning = MiningState.Complete;
                }
                else
                {
                    miningRunTime.MiningState = MiningState.Ready;
                    mainModel.Activity.IsRunning = MiningState.Ready;
                }
            }
            catch (Exception exception)
            {
                // Any failure in setup or in the awaited crawl ends here. The error is logged as
                // Fatal, the state is forced to Ready, and the latest run time gets an end time if
                // it has none.
                var mainModel = Locator<MainViewModel>.Value;
                mainModel.EventLog.Add(new EventEntry(EventType.Fatal, exception.Message));
                mainModel.Activity.IsRunning = MiningState.Ready;
                var lastMiningRunTime = mainModel.Activity.MiningRunTimes.LastOrDefault();

                if (lastMiningRunTime != null)
                {
                    if(lastMiningRunTime.EndTime == null)
                    {
                        lastMiningRunTime.EndTime = DateTime.Now;
                    }
                }
            }
            // Asks WPF to re-query CanExecute, so Run, Pause, Stop and the rest are enabled or
            // disabled for the final state without waiting for user input.
            CommandManager.InvalidateRequerySuggested();
            System.GC.Collect();
        }

        /// <summary>
        /// RoutedCommand: Pause
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void PauseCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            // Does nothing before the first run. Otherwise it cancels the token and records Paused
            // for RunCommandAction to apply once the crawl returns.
            if (_cancellationTokenSource != null)
            {
                _cancellationTokenSource.Cancel();
                _requestedActionState = MiningState.Paused;
            }
        }

        /// <summary>
        /// RoutedCommand: Stop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void StopCommandAction(object sender, ExecutedRoutedEventArgs e)
        {
            var mainModel = Locator<MainViewModel>.Value;
            if (mainModel.Activity.IsRunning == MiningState.Paused)
            {
                // While paused no run continuation waits to read a request, so Stop ends the run here.
                mainModel.Activity.IsRunning = MiningState.Ready;
                // CanExecute is refreshed here because no run continuation follows this state
                // change.
                CommandManager.InvalidateRequerySuggested();
            }
            else if (_cancellationTokenSource != null)
            {
                // While a run is live, the token is cancelled and Ready is recorded, and
                // RunCommandAction applies that state after the crawl stops.
                _cancellationTokenSource.Cancel();
                _requestedActionState = MiningState.Ready;
            }
        }

        public static void HelpCommandAction(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Opens the site URL from Data in the default browser through
            // BrowserNavigateCommandAction.
            BrowserNavigateCommandAction(Data.WebsiteUrl);
        }

        /// <summary>
        /// Clears the Crawled Pages and the Event Log
        /// </summary>
        /// <param name="parameter"></param>
        private static void ClearResultsAction(object parameter)
        {
            var mainModel = Locator<MainViewModel>.Value;
            // While this flag is set, SearchOutputCanExecute disables the Clear command.
            _clearingResults = true;
            mainModel.CrawlingDetails.CrawledPages.Clear();
            mainModel.EventLog.Clear();
            // A collection is forced after clearing, so memory held by large page lists is
            // reclaimed now rather than later.
            GC.Collect();
            _clearingResults = false;
        }
        
        private static void DisableResultsAction(object parameter)
        {
            var mainModel = Locator<MainViewModel>.Value;
            // Hides the crawled pages and the events and disables the events tab;
            // EnableResultsAction sets the same three back to true.
            mainModel.ShowCrawledPages = false;
            mainModel.IsEventsTabEnabled = false;
            mainModel.ShowEvents = false;
            GC.Collect();
        }

        private static void EnableResultsAction(object parameter)
        {
            var mainModel = Locator<MainViewModel>.Value;
            mainModel.ShowCrawledPages = true;
            mainModel.IsEventsTabEnabled = true;
            mainModel.ShowEvents = true;
            GC.Collect();
        }

        private static void ExportArtifactsAction(object parameter)
        {
            var mainModel = Locator<MainViewModel>.Value;
            // The save dialog appears only when no results file is set, and its initial name is
            // then empty. Once a file is set, later exports go straight to it.
            if (string.IsNullOrWhiteSpace(mainModel.FileDetails.ResultsFilename))
            {
                var filename = GetFilenameWithoutExtension(mainModel.FileDetails.ResultsFilename);
                var dlg = new SaveFileDialog
                {
                    FileName = filename,
                    DefaultExt = string.Format(".{0}", FileViewModel.CsvFileExtension),
                    Filter = FileViewModel.CsvFilter
                };
                var result = dlg.ShowDialog();
                if (result == true)
                {
                    // The chosen file is kept on FileDetails, so later exports reuse it without
                    // showing the dialog.
                    mainModel.FileDetails.ResultsFilename = dlg.FileName;
                    SaveArtifacts();
                }
            }
            else
            {
                SaveArtifacts();
            }
        }

        /// <summary>
        /// Starts the Software Activation
        /// </summary>
        public static void ActivateSoftwareCommandAction(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            // Passes an empty callback, so nothing further runs here after activation.
            SoftwareActivation.ActivateSoftware(() => { }, true);
        }

        private static void BuyActivationKeyCommandAction(object parameter)
        {
            BrowserNavigateCommandAction(Data.BuyWebsiteUrl);
        }

        private static void CheckForUpdatesAction(object parameter)
        {
            new QuaviTro.WebBandit.UI.Views.Updates.CheckForUpdatesWindow
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }

        private static void UpdateSoftwareAction(object parameter)
        {
            Commands.BrowserNavigateCommandAction(Data.DownloadWebsiteUrl);
        }

        private static void BuildImageGalleryAction(object parameter)
        {
            new ImageGalleryWindow
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }

        private static void BuildDocumentGalleryAction(object parameter)
        {
            new DocumentGalleryWindow
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }

        private static void QuickStartGuideAction(object obj)
        {
            Commands.BrowserNavigateCommandAction(Data.QuickStartGuideUrl);
        }

        private static void SupportForumAction(object obj)
        {
            Commands.BrowserNavigateCommandAction(Data.SupportForumUrl);
        }

        private static void ViewArtifactsAction(object obj)
        {
            try
            {
                // The parameter must be a boxed Guid identifying the miner. A wrong type throws
                // and, like any error from the window, is only written to the system log.
                var minerId = (Guid)obj;
                new ShowArtifactsWindow(minerId)
                {
                    Owner = Application.Current.MainWindow
                }.ShowDialog();
            }
            catch (Exception exception)
            {
                Locator<DataRegistrar>.Value.SystemLog(exception.ToString());
            }
        }

        private static void SubmitFeedbackAction(object obj)
        {
            new FeedbackWindow()
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }
        #endregion
        #region Utilities
        
        /// <summary>
        /// Loads URLs From Text File
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> LoadUrlsFromTextFile()
        {
            // Returns null when the dialog is cancelled, so callers must check for null. Each line
            // is passed to UriValidator untrimmed, and exact duplicates are dropped; for example,
            // lines a, a and b yield a and b when both validate.
            var dlg = new OpenFileDialog
            {
                FileName = string.Empty,
                DefaultExt = string.Format(".{0}", FileViewModel.TextFileExtension),
                Filter = FileViewModel.TextFilter
            };
            var result = dlg.ShowDialog();
            if (result == true)
            {
                var text = File.ReadAllLines(dlg.FileName);
                var validUrls = text.Where(UriValidator.Validate).Distinct().ToArray();
                return validUrls;
            }
            return null;
        }

        /// <summary>
        /// Loads URl From Comma Seperated Values
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> LoadUrlsFromCsvFile()
        {
            var dlg = new OpenFileDialog
            {
                FileName = string.Empty,
                DefaultExt = string.Format(".{0}", FileViewModel.CsvFileExtension),
                Filter = FileViewModel.CsvFilter
            };
            var result = dlg.ShowDialog();
            if (result == true)
            {
                var validUrls = new List<string>();
                var lines = File.ReadAllLines(dlg.FileName).ToList();
                lines.ForEach(row =>
                {
                    // Each row is trimmed and only its first comma-separated field is used; for a
                    // row such as " u1,note " the candidate is u1. Spaces before a comma are kept,
                    // because only the whole row is trimmed.
                    var safeRow = (row ?? string.Empty).Trim();
                    var urls = safeRow.Split(',');
                    var url = urls.Length > 0 ? urls[0] : null;
                    // Blank, invalid and already added values are skipped, keeping the first
                    // occurrence in the file's order. Null is returned when the dialog is
                    // cancelled.
                    if (!string.IsNullOrWhiteSpace(url) && UriValidator.Validate(url) && !validUrls.Contains(url))
                    {
                        validUrls.Add(url);
                    }
                });
                return validUrls.ToArray();
            }
            return null;
        }
        #endregion

        #region Action `can` methods

        #region Universal Commands
        /// <summary>
        /// New is disabled while a run is Running or Paused and enabled in every other state.
        /// </summary>
        public static void NewCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            if (mainModel.Activity.IsRunning == MiningState.Running || mainModel.Activity.IsRunning == MiningState.Paused)
            {
                canExecuteRoutedEventArgs.CanExecute = false;
                return;   
            }
            canExecuteRoutedEventArgs.CanExecute = true;
        }

        /// <summary>
        /// Stop is the mirror of New: enabled only while a run is Running or Paused.
        /// </summary>
        public static void StopCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            if (mainModel.Activity.IsRunning == MiningState.Running || mainModel.Activity.IsRunning == MiningState.Paused)
            {
                canExecuteRoutedEventArgs.CanExecute = true;
                return;
            }
            canExecuteRoutedEventArgs.CanExecute = false;
        }

        /// <summary>
        /// Only ever sets true. CanExecuteRoutedEventArgs starts with CanExecute false, so leaving
        /// it unset disables Save while a run is Running or Paused.
        /// </summary>
        public static void SaveCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            if (mainModel.Activity.IsRunning != MiningState.Running && mainModel.Activity.IsRunning != MiningState.Paused)
            {
                canExecuteRoutedEventArgs.CanExecute = true;
            }
        }

        /// <summary>
        /// Run needs all three conditions: an idle or finished state (Ready, Complete or Canceled),
        /// a source (the whole web or at least one URL to include), and at least one selected
        /// miner. Otherwise CanExecute keeps its default of false.
        /// </summary>
        public static void RunCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            var projectModel = Locator<ProjectModel>.Value;
            if (mainModel.Activity.IsRunning == MiningState.Ready || mainModel.Activity.IsRunning == MiningState.Complete || mainModel.Activity.IsRunning == MiningState.Canceled)
            {
                if (projectModel.Sources.SearchEntireWeb || projectModel.Sources.UrlsToInclude.Count > 0)
                {
                    if (mainModel.Miners.Any(miner => miner.Settings.IsSelected))
                    {
                        canExecuteRoutedEventArgs.CanExecute = true;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same source and miner checks as Run, but only while Paused, so Run and Resume
        /// are never enabled together.
        /// </summary>
        public static void RunResumeCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            var projectModel = Locator<ProjectModel>.Value;
            if (mainModel.Activity.IsRunning == MiningState.Paused)
            {
                if (projectModel.Sources.SearchEntireWeb || projectModel.Sources.UrlsToInclude.Count > 0)
                {
                    if (mainModel.Miners.Any(miner => miner.Settings.IsSelected))
                    {
                        canExecuteRoutedEventArgs.CanExecute = true;
                    }
                }
            }
        }

        /// <summary>
        /// Pause is enabled only while a run is Running, never while Paused.
        /// </summary>
        public static void PauseCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            if (mainModel.Activity.IsRunning == MiningState.Running)
            {
                canExecuteRoutedEventArgs.CanExecute = true;
            }
        }

        /// <summary>
        /// Open follows the same rule as New: blocked while Running or Paused.
        /// </summary>
        public static void OpenCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            if (mainModel.Activity.IsRunning == MiningState.Running || mainModel.Activity.IsRunning == MiningState.Paused)
            {
                canExecuteRoutedEventArgs.CanExecute = false;
                return;
            }
            canExecuteRoutedEventArgs.CanExecute = true;
        }

        public static void HelpCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            canExecuteRoutedEventArgs.CanExecute = true;
        }

        /// <summary>
        /// Backs ClearResults: false during a clear and while Running, so a Paused run can still be
        /// cleared.
        /// </summary>
        private static bool SearchOutputCanExecute()
        {
            var mainModel = Locator<MainViewModel>.Value;
            return !_clearingResults && !(mainModel.Activity.IsRunning == MiningState.Running);
        }

        private static bool DisableResultsCanExecute()
        {
            var mainModel = Locator<MainViewModel>.Value;
            return mainModel.ShowCrawledPages || mainModel.IsEventsTabEnabled;
        }

        private static bool ExportArtifactsCanExecute()
        {
            var mainModel = Locator<MainViewModel>.Value;
            return !(mainModel.Activity.IsRunning == MiningState.Running);
        }

        private static bool EnableResultsCanExecute()
        {
            var mainModel = Locator<MainViewModel>.Value;
            return !mainModel.ShowCrawledPages || !mainModel.IsEventsTabEnabled;
        }
        #endregion

        #region Page Specific Commands
        /// <summary>
        /// Enabled when no license is activated or the active one is a trial license; an activated
        /// full license disables it.
        /// </summary>
        public static void ActivateSoftwareCanExecuteCommandAction(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            var mainModel = Locator<MainViewModel>.Value;
            canExecuteRoutedEventArgs.CanExecute = !mainModel.LicenseViewModel.IsActivated ||
                                                    (mainModel.LicenseViewModel.IsActivated && ApplicationLicenseManager.IsTrialLicense(mainModel.LicenseViewModel.License));
        }

        private static bool CheckForUpdatesCanExecute()
        {
            return true;
        }

        private static bool UpdateSoftwareCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Galleries are blocked while a run is Running but allowed while it is Paused.
        /// </summary>
        private static bool BuildImageGalleryCanExecute()
        {
            var activity = Locator<ApplicationActivityViewModel>.Value;
            return !(activity.IsRunning == MiningState.Running);
        }

        private static bool BuildDocumentGalleryCanExecute()
        {
            var activity = Locator<ApplicationActivityViewModel>.Value;
            return !(activity.IsRunning == MiningState.Running);
        }

        /// <summary>
        /// The support, guide, artifact and feedback checks always return true, leaving those
        /// commands available in every state.
        /// </summary>
        private static bool SupportForumActionCanExecute()
        {
            return true;
        }

        private static bool QuickStartGuideCanExecute()
        {
            return true;
        }

        private static bool ViewArtifactsActionCanExecute()
        {
            return true;
        }

        private static bool SubmitFeedbackActionCanExecute()
        {
            return true;
        }
        #endregion 
        #endregion
    }
}
