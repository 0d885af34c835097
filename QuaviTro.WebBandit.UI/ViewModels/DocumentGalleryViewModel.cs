/*
 * Builds an HTML document gallery in a chosen folder and opens it in the default browser. The user
 * picks a folder and a theme. The run command then unpacks the theme archive into that folder. A
 * background task reads the document list written by a fixed miner, one URL per line, and expands
 * each line into an HTML snippet inside the theme's index.html. While the task runs, a monitor
 * dialog shows progress and offers cancellation. When the task ends, the dialog closes and the
 * browser is launched on the finished page. Themes are built once in the constructor from the
 * DocumentGallery enum values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;
using QuaviTro.Framework.Extensions;
using QuaviTro.WebBandit.Annotations;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Core;
using QuaviTro.WebBandit.Domain.Context.Audit;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Domain.Context.Miner;
using QuaviTro.WebBandit.Models;
using QuaviTro.WebBandit.Models.Models;
using QuaviTro.WebBandit.Models.ValueTypes;
using QuaviTro.WebBandit.UI.Resources;
using QuaviTro.WebBandit.UI.Views.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace QuaviTro.WebBandit.UI.ViewModels
{
    /// <summary>
    /// Backs DocumentGalleryWindow. CollectionChanged is raised only when the whole Themes sequence
    /// is replaced, and then with null arguments.
    /// </summary>
    public class DocumentGalleryViewModel : INotifyPropertyChanged, INotifyCollectionChanged
    {
        ICommand _createGallery;
        string _folderPath;
        readonly MinerManager _minerManager;
        ICommand _getPathCommand;
        IEnumerable<Theme> _themes;
        ICommand _closeCommand;
        /// <summary>
        /// Set afresh on each run and handed to the task monitor, so cancelling from the dialog
        /// stops the line loop in UpdateThemeTemplate.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
	    private CancellationToken _cancellationToken;
        private Task _createGalleryTask;

        public string FolderPath
        {
            get { return _folderPath; }
            set
            {
                _folderPath = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<Theme> Themes
        {
            get { return _themes; }
            set
            {
                _themes = value;
                // Raises CollectionChanged with null event arguments rather than PropertyChanged,
                // so listeners get no change details.
                OnCollectionChanged(null);
            }
        }

        public ICommand GetPathCommand
        {
            get { return _getPathCommand ?? (_getPathCommand = new GenericCommand(GetPathCommandAction, true)); }
        }

        void GetPathCommandAction(object obj)
        {
            // A blank or empty result, such as a cancelled dialog, leaves the current FolderPath
            // unchanged.
            var folderPath = BrowseDialogHelper.GetFolderPath();
            if (string.IsNullOrWhiteSpace(folderPath)) return;

            FolderPath = folderPath;
        }

        public ICommand CreateAndLaunchGallery
        {
            get
            {
                return _createGallery ??
                       (_createGallery = new GenericCommand(CreateAndLaunchGalleryAction,
                           CreateAndLaunchGalleryCanExecute));
            }
        }

        /// <summary>
        /// Disabled while mining is running or no folder is set. Otherwise it is enabled once at
        /// least one theme is selected.
        /// </summary>
        bool CreateAndLaunchGalleryCanExecute()
        {
            var applicationActivityViewModel = Locator<ApplicationActivityViewModel>.Value;
            if (applicationActivityViewModel.IsRunning == MiningState.Running ||
                string.IsNullOrWhiteSpace(FolderPath))
                return false;

            return Themes.Any(theme => theme.IsSelected);
        }

        /// <summary>
        /// The async void handler catches its own errors. A failure while locating the miner or its
        /// destination reaches the outer catch. Failures from extraction onward reach the inner
        /// catch, which blames an existing gallery.
        /// </summary>
        async void CreateAndLaunchGalleryAction(object sender)
        {
            var metroWindow = Application.Current.Windows.Cast<MetroWindow>()
                .First(w => w.GetType() == typeof(DocumentGalleryWindow));

            try
            {
                // The miner is found by a fixed settings id. First throws if no miner has that id,
                // which ends in the outer catch.
                var miner = _minerManager.Miners.First(m => m.Settings.Id == Guid.Parse("90e43860-8b58-4804-9c13-cfe434decb6f"));
                var projectModel = Locator<ProjectModel>.Value;
                miner.InitialiseOutputDestination(projectModel.OutputSettings);
                // The destination file holds the mined document URLs, one per line. If it is
                // absent, no gallery files are written.
                var destination = miner.DestinationFile;
                if (File.Exists(destination))
                {
                    try
                    {
                        // Only the first selected theme is used, even if several are selected.
                        var selectedTheme = Themes.First(theme => theme.IsSelected);
                        // The theme path is resolved against the process working directory, not
                        // the executable folder.
                        var fileName = string.Format("{0}\\{1}", Environment.CurrentDirectory, selectedTheme.ThemePath);

                        // ExtractToDirectory throws an IOException if a file it would write
                        // already exists. That is why extracting into a folder that already holds
                        // a gallery fails and lands in the catch below.
                        ZipFile.ExtractToDirectory(fileName, FolderPath);

                        _cancellationTokenSource = new CancellationTokenSource();
                        _cancellationToken = _cancellationTokenSource.Token;

                        var viewModel = new TaskMonitorViewModel(_cancellationTokenSource);
                        viewModel.UpdateText = "Processing documents...";

                        // UpdateGallery runs off the UI thread. Passing the token to StartNew also
                        // lets a cancellation made before the task starts skip it entirely.
                        _createGalleryTask = Task.Factory.StartNew(
                            () =>
                                UpdateGallery(miner, selectedTheme, viewModel, _cancellationToken),
                            _cancellationToken);

                        var dialog = new TaskMonitorWindow {DataContext = viewModel, Owner = metroWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner};
                        dialog.Show();

                        // The await resumes on the UI context, so closing the dialog and launching
                        // the browser happen only after every line has been processed or
                        // cancelled. The dialog is closed also when the task fails.
                        try
                        {
                            await _createGalleryTask;
                        }
                        finally
                        {
                            dialog.Close();
                        }

                        // Runs even after cancellation, so a partly filled gallery is still
                        // opened.
                        LaunchTheme(selectedTheme);
                    }
                    catch (Exception ex)
                    {
                        Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                        Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                        DialogManager.ShowMessageAsync(metroWindow, "Document Gallery", "There was a problem creating the gallery. Check to make sure a gallery doesn't already exists in this folder.");
                    }
                }
                else
                {
                    DialogManager.ShowMessageAsync(metroWindow, "Document Gallery", "There are no documents available to create the gallery - mine for some more.");
                }
            }
            catch (Exception ex)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                DialogManager.ShowMessageAsync(metroWindow, "Document Gallery", "There was a problem launching the document gallery.");
            }
        }

        void UpdateGallery(IMiner miner, Theme theme, TaskMonitorViewModel viewModel, CancellationToken cancellationToken)
        {
            using (var reader = new StreamReader(miner.DestinationFile))
            {
                UpdateThemeTemplate(theme, reader, viewModel, cancellationToken);
            }
        }

        /// <summary>
        /// Only the Simple theme has a template. For any other value, index.html is left with its
        /// placeholder.
        /// </summary>
        void UpdateThemeTemplate(Theme selectedTheme, StreamReader reader, TaskMonitorViewModel viewModel, CancellationToken cancellationToken)
        {
            switch (selectedTheme.Gallery)
            {
                case DocumentGallery.Simple:
                    break;
                default:
                    return;
            }

            long counter = 0;

            var indexFile = string.Format("{0}\\index.html", FolderPath);
            
            string indexHtml;

            using (var streamReader = new StreamReader(indexFile))
            { 
                indexHtml = streamReader.ReadToEnd();
            }

            var builder = new StringBuilder(indexHtml);

            // Icons are matched by file name prefix. The extension of document.pdf becomes pdf,
            // which picks the first icon named pdf-something, compared case-insensitively, or
            // _blank.png if none matches.
            var imageFolder = string.Format("{0}\\images\\48px", FolderPath);

            var images = Directory.GetFiles(imageFolder).Select(Path.GetFileName).ToArray();

            // Reads one URL per line. On cancellation the loop stops, and the entries added so far
            // are still written.
            while (!reader.EndOfStream)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                var document = reader.ReadLine();
                
                var source = new StringBuilder(selectedTheme.ImageSubstituteText);
                // For a line ending in My%20File.pdf, the displayed name is the last path segment
                // URL-decoded to My File.pdf and then HTML-encoded. The link URL is HTML-encoded
                // as it stands.
                source.Replace("{DOCUMENT NAME}", HttpUtility.HtmlEncode(HttpUtility.UrlDecode(Path.GetFileName(document))));
                source.Replace("{DOCUMENT URL}", HttpUtility.HtmlEncode(document));

                var extension = Path.GetExtension(document);
                // Without an extension, {IMAGE NAME} stays literally in that entry.
                if (!string.IsNullOrWhiteSpace(extension))
                {
                    extension = extension.TrimStart('.');
                    var image = images.FirstOrDefault(file => file.StartsWith(extension, StringComparison.OrdinalIgnoreCase)) ?? "_blank.png";
                    source.Replace("{IMAGE NAME}", string.Format("images/48px/{0}", image));
                }

                // Each entry is inserted in front of the marker, which is put back after it.
                // Entries therefore appear in file order, and the next line has a place to go.
                builder.Replace("{DOCUMENTS-HERE}", string.Format("{0}\r\n{1}", source, "{DOCUMENTS-HERE}"));
                
                // Progress counts lines processed, not a percentage.
                viewModel.Progress = ++counter;
            }

            // Removes the marker once every line is in, so it does not show in the page.
            builder.Replace("{DOCUMENTS-HERE}", string.Empty);


            // Overwrites index.html in place with the expanded template.
            using (var writer = new StreamWriter(indexFile, false))
            {
                writer.Write(builder);
            }
        }

        void LaunchTheme(Theme selectedTheme)
        {
            switch (selectedTheme.Gallery)
            {
                case DocumentGallery.Simple:
                    break;
                default:
                    return;
            }

            var navigateUrl = string.Format("file:///{0}/index.html", FolderPath.Replace(@"\", "/"));

            BrowserNavigate(navigateUrl);
        }

        private void BrowserNavigate(string navigateUrl)
        {
            // The URL is quoted so that spaces in the folder path reach the browser as one
            // argument.
            Process.Start(BrowserHelpers.GetDefaultBrowserPath(), "\"" + navigateUrl + "\"");
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new GenericCommand(CloseCommandAction, true)); }
        }

        void CloseCommandAction(object sender)
        {
            // ToArray takes a snapshot first, because closing a window changes the Windows
            // collection during the loop.
            var windows = Application.Current.Windows.Cast<Window>().Where(window => window.GetType() == typeof (DocumentGalleryWindow)).ToArray();
            foreach (var window in windows)
            {
                window.Close();
            }
	    }

        public DocumentGalleryViewModel()
        {
            _minerManager = Locator<MinerManager>.Value;
            // One Theme per enum value, with the enum's Description as its display name.
            Themes = Enum
                .GetValues(typeof(DocumentGallery)).Cast<int>()
                .Select(gallery => new Theme
                {
                    Gallery = (DocumentGallery)gallery,
                    Name = ((DocumentGallery)gallery).GetDescription<DocumentGallery>()
                })
                .ToArray();

            // Only Simple gets an archive path and an entry template. Other values would have null
            // ThemePath and ImageSubstituteText.
            var theme = Themes.First(t => t.Gallery == DocumentGallery.Simple);
            theme.ThemePath = @"data\themes\document-theme-simple.dat";
            theme.ImageSubstituteText = Resources.Data.SimpleThemeSubstituteText;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        public enum DocumentGallery
        {
            [Description("Simple")]
            Simple,
        }

        /// <summary>
        /// ImageSubstituteText is the per-document HTML template with {DOCUMENT NAME}, {DOCUMENT
        /// URL} and {IMAGE NAME} placeholders. ThemePath is the archive path relative to the
        /// working directory.
        /// </summary>
        public class Theme
        {
            public string Name { get; set; }
            public DocumentGallery Gallery { get; set; }
            public bool IsSelected { get; set; }
            public string ThemePath { get; set; }
            public string ImageSubstituteText { get; set; }
        }
    }
}
