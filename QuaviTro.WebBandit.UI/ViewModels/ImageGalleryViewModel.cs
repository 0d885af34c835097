/*
 * View model for the image gallery window. It lets the user pick a folder and a theme, then
 * unpacks the theme archive into that folder. On a background task it rewrites the theme's
 * index.html with one entry per line of a fixed miner's output file, then opens the page in the
 * default browser. A wait window shows progress during the rewrite and shares a cancellation
 * source with the task. Commands are created lazily, and the create command is gated by mining
 * state, folder and theme selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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
    public class ImageGalleryViewModel : INotifyPropertyChanged, INotifyCollectionChanged
    {
        private ICommand _createGallery;
        private string _folderPath;
        private ICommand _getPathCommand;
        private IEnumerable<Theme> _themes;
        private ICommand _closeCommand;
        private readonly MinerManager _minerManager;
        private CancellationTokenSource _cancellationTokenSource;
        private CancellationToken _cancellationToken;
        private Task _createGalleryTask;

        public string FolderPath
        {
            get { return _folderPath; }
            set
            {
                _folderPath = value;
                OnPropertyChanged("FolderPath");
            }
        }

        public IEnumerable<Theme> Themes
        {
            get { return _themes; }
            set
            {
                _themes = value;
                OnCollectionChanged(null);
            }
        }

        public ICommand GetPathCommand
        {
            // Created on first access and reused for every later get.
            get { return _getPathCommand ?? (_getPathCommand = new GenericCommand(GetPathCommandAction, true)); }
        }

        private void GetPathCommandAction(object obj)
        {
            var folder = BrowseDialogHelper.GetFolderPath();
            if (!string.IsNullOrWhiteSpace(folder))
            {
                FolderPath = folder;
            }
        }

        public ICommand CreateAndLaunchGallery
        {
            get { return _createGallery ?? (_createGallery = new GenericCommand(CreateAndLaunchGalleryAction, CreateAndLaunchGalleryCanExecute)); }
        }

        private bool CreateAndLaunchGalleryCanExecute()
        {
            var activity = Locator<ApplicationActivityViewModel>.Value;
            // The gallery can only be built when mining is not running, a folder is chosen and at
            // least one theme is selected.
            return activity.IsRunning != MiningState.Running && !string.IsNullOrWhiteSpace(FolderPath) &&
                   Themes.Any(theme => theme.IsSelected);
        }

        private async void CreateAndLaunchGalleryAction(object sender)
        {
            var window = Application.Current.Windows.Cast<MetroWindow>().First(w => w.GetType() == typeof(ImageGalleryWindow));
            try
            {
                // First throws if no miner has this id, which is caught by the outer handler and
                // reported as a launch problem.
                var miner = _minerManager.Miners.First(m => m.Settings.Id == new Guid("74778d8c-3654-4688-afae-69be2bbb2968"));
                var project = Locator<ProjectModel>.Value;
                // The output destination is set up from the current project's settings before
                // DestinationFile is checked below.
                miner.InitialiseOutputDestination(project.OutputSettings);
                if (!File.Exists(miner.DestinationFile))
                {
                    await DialogManager.ShowMessageAsync(window, "Image Gallery", "There are no images available to create the gallery - mine for some more.");
                    return;
                }
                try
                {
                    var selectedTheme = Themes.First(theme => theme.IsSelected);
                    // The archive path is relative to the working directory, e.g. "C:\App" with
                    // "data\themes\gallery-theme-1.dat" gives
                    // "C:\App\data\themes\gallery-theme-1.dat".
                    var themeArchiveFileName = string.Format("{0}\\{1}", Environment.CurrentDirectory,
                        selectedTheme.ThemePath);
                    // ExtractToDirectory throws an IOException if a file it would write already
                    // exists, which is why the inner handler's message mentions an existing
                    // gallery.
                    ZipFile.ExtractToDirectory(themeArchiveFileName, FolderPath);
                    // A fresh source is made for every run and handed to the monitor view model,
                    // and its token is captured by the background task.
                    _cancellationTokenSource = new CancellationTokenSource();
                    _cancellationToken = _cancellationTokenSource.Token;
                    var viewModel = new TaskMonitorViewModel(_cancellationTokenSource) { UpdateText = "Processing images..." };
                    // The template rewrite runs on a pool thread, so the UI stays responsive while
                    // it reports progress through the view model.
                    _createGalleryTask = Task.Factory.StartNew(() => UpdateGallery(miner, selectedTheme, viewModel, _cancellationToken), _cancellationToken);

                    var waitWindow = new TaskMonitorWindow { DataContext = viewModel, Owner = window, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    waitWindow.Show();

                    // The code after the await runs back on the UI thread, which lets it close the
                    // wait window, also when the task fails, and start the browser.
                    try
                    {
                        // Awaiting rethrows any exception from the task, including cancellation
                        // before it starts, into the inner handler.
                        await _createGalleryTask;
                    }
                    finally
                    {
                        waitWindow.Close();
                    }
                    // Reached after a successful run, and also after a cancelled loop, because a
                    // cancelled loop still writes the partial page.
                    LaunchTheme(selectedTheme);
                }
                catch (Exception x)
                {
                    // The short message goes to the event log and the full exception text to the
                    // system log.
                    Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, x.Message));
                    Locator<DataRegistrar>.Value.SystemLog(x.ToString());
                    DialogManager.ShowMessageAsync(window, "Image Gallery", "There was a problem creating the gallery. Check to make sure a gallery doesn't already exists in this folder.");
                }
            }
            catch (Exception ex)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Error, ex.Message));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
                DialogManager.ShowMessageAsync(window, "Image Gallery", "There was a problem launching the image gallery.");
            }
        }

        private void UpdateGallery(IMiner miner, Theme theme, TaskMonitorViewModel viewModel, CancellationToken cancellationToken)
        {
            // The reader is disposed once the template update ends, even if it throws.
            using (var reader = new StreamReader(miner.DestinationFile))
            {
                UpdateThemeTemplate(theme, reader, viewModel, cancellationToken);
            }
        }

        private void UpdateThemeTemplate(Theme selectedTheme, StreamReader reader, TaskMonitorViewModel viewModel,
            CancellationToken cancellationToken)
        {
            // Only ThemeOne has a template to fill, so other themes keep the extracted files
            // unchanged.
            if (selectedTheme.Gallery != ImageGallery.ThemeOne) return;
            long count = 0;
            // index.html comes from the theme archive just extracted into FolderPath.
            var indexFile = string.Format(@"{0}\index.html", FolderPath);
            StringBuilder stringBuilder;
            using (var templateReader = new StreamReader(indexFile))
            {
                // The whole template is loaded and its reader closed before the same file is
                // overwritten at the end.
                stringBuilder = new StringBuilder(templateReader.ReadToEnd());
            }
            // Each line of the miner output is treated as one image URL.
            while (!reader.EndOfStream)
            {
                if (cancellationToken.IsCancellationRequested) break;
                // Encoding keeps characters such as quotes or ampersands in a URL from breaking
                // the markup.
                var image = WebUtility.HtmlEncode(reader.ReadLine());
                var substituteText = new StringBuilder(selectedTheme.ImageSubstituteText);
                // Post-increment gives the first image the id image-0, after which Progress reads
                // 1.
                substituteText.Replace("{Id}", string.Format("image-{0}", count++));
                substituteText.Replace("{HrefImageUrl}", image);
                substituteText.Replace("{ImageUrl}", image);
                substituteText.Replace("{ImageAlt}", string.Empty);
                substituteText.Replace("{ImageTitle}", string.Empty);
                // The placeholder is re-appended after each entry, so entries keep file order,
                // e.g. two URLs give "A\r\nB\r\n{IMAGES-HERE}".
                stringBuilder.Replace("{IMAGES-HERE}", string.Format("{0}\r\n{1}", substituteText, "{IMAGES-HERE}"));
                viewModel.Progress = count;
            }
            // The trailing placeholder is removed once all lines are consumed.
            stringBuilder.Replace("{IMAGES-HERE}", string.Empty);
            using (var writer = new StreamWriter(indexFile, false)) { writer.Write(stringBuilder); }
        }

        private void LaunchTheme(Theme selectedTheme)
        {
            if (selectedTheme.Gallery != ImageGallery.ThemeOne) return;
            var navigateUrl = string.Format(@"file:///{0}/index.html", FolderPath.Replace("\\", "/"));
            BrowserNavigate(navigateUrl);
        }

        private void BrowserNavigate(string navigateUrl)
        {
            // The URL is quoted so a folder path with spaces reaches the browser as one argument.
            Process.Start(BrowserHelpers.GetDefaultBrowserPath(), string.Format("\"{0}\"", navigateUrl));
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new GenericCommand(CloseCommandAction, true)); }
        }

        private void CloseCommandAction(object sender)
        {
            // The matching windows are copied to an array first, so closing them does not alter
            // the collection being enumerated.
            var windows = Application.Current.Windows.Cast<Window>().Where(window => window.GetType() == typeof (ImageGalleryWindow)).ToArray();
            foreach (var window in windows) window.Close();
        }

        public ImageGalleryViewModel()
        {
            _minerManager = Locator<MinerManager>.Value;
            // One Theme is built per enum value, with its display name taken from the value's
            // description.
            Themes = Enum.GetValues(typeof(ImageGallery)).Cast<int>()
                .Select(gallery => new Theme
                {
                    Gallery = (ImageGallery)gallery,
                    Name = ((ImageGallery)gallery).GetDescription()
                }).ToArray();
            // Only ThemeOne is given an archive path and substitution text, so any other value
            // would have neither.
            var themeOne = Themes.First(t => t.Gallery == ImageGallery.ThemeOne);
            themeOne.ThemePath = "data\\themes\\gallery-theme-1.dat";
            themeOne.ImageSubstituteText = Data.InfinityThemeSubstituteText;
        }

        public enum ImageGallery
        {
            [Description("Infinity")] ThemeOne = 0,
        }

        /// <summary>
        /// The action uses the first theme whose IsSelected is true.
        /// </summary>
        public class Theme
        {
            public string Name { get; set; }

            public ImageGallery Gallery { get; set; }

            public bool IsSelected { get; set; }

            public string ThemePath { get; set; }

            public string ImageSubstituteText { get; set; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local so it cannot become null between the check and the
            // call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null) CollectionChanged(this, e);
        }
    }
}
