/*
 * Lets the UI edit the include and exclude URL lists of the current project. The constructor takes
 * the Sources of the ProjectModel held by Locator, and every command then works directly on its
 * UrlsToInclude and UrlsToExclude collections. Each command property creates a GenericCommand
 * around a private action the first time it is read. Single-URL adds check the text box value with
 * UriValidator and show a dialog if it fails; file loads add each URL not already listed; clear
 * commands empty one list.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using QuaviTro.WebBandit.Annotations;
using QuaviTro.WebBandit.Common;
using QuaviTro.WebBandit.Common.Validation;
using QuaviTro.WebBandit.Core;
using QuaviTro.WebBandit.Domain.Context.Logging;
using QuaviTro.WebBandit.Models.Models;
using QuaviTro.WebBandit.Models.ValueTypes;
using QuaviTro.WebBandit.UI.Core;
using QuaviTro.WebBandit.Models;
using System.ComponentModel.DataAnnotations;
using QuaviTro.WebBandit.Domain.Context.Audit;
using MahApps.Metro.Controls.Dialogs;

namespace QuaviTro.WebBandit.UI.ViewModels
{
    public class SourcesViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Text of the exclude entry box; it is reset to an empty string after a URL is added to
        /// the exclude list.
        /// </summary>
        private string _excludeWebsite;
        private string _includeWebsite;
        /// <summary>
        /// Sources model taken from the project at construction; every command action reads and
        /// changes its collections.
        /// </summary>
        private SourcesModel _miningSources;
        #region Commands

        private ICommand _addUrlExclusionSourceCommand;
        private ICommand _addUrlSourceCommand;
        private ICommand _loadIncludeUrlSourceFromTextFileCommand;
        private ICommand _loadIncludeUrlSourceFromCsvFileCommand;
        private ICommand _clearIncludeUrlSourcesCommand;
        private ICommand _loadExcludeUrlSourceFromTextFileCommand;
        private ICommand _loadExcludeUrlSourceFromCsvFileCommand;
        private ICommand _clearExcludeUrlSourcesCommand;
        #endregion

        #region Public members

        /// <summary>
        /// The [Url] attribute is not checked through the IDataErrorInfo indexer below, which
        /// always returns an empty string, so the add actions check the value with UriValidator
        /// instead.
        /// </summary>
        [Url]
        public string ExcludeWebsite
        {
            get { return _excludeWebsite; }
            set
            {
                _excludeWebsite = value;
                OnPropertyChanged("ExcludeWebsite");
            }
        }

        [Url]
        public string IncludeWebsite
        {
            get { return _includeWebsite; }
            set
            {
                _includeWebsite = value;
                OnPropertyChanged("IncludeWebsite");
            }
        }

        public SourcesModel MiningSources
        {
            get { return _miningSources; }
            set
            {
                _miningSources = value;
                OnPropertyChanged("MiningSources");
            }
        }

        #endregion

        #region Constructors

        public SourcesViewModel()
        {
            // Locator<ProjectModel>.Value must already be set when this view model is built,
            // because MiningSources is read from it here.
            MiningSources = Locator<ProjectModel>.Value.Sources;
        }

        #endregion

        #region Public Commands Implementations

        /// <summary>
        /// The command is created on first read and kept in its backing field, so later reads and
        /// bindings get the same instance; the other command properties follow the same pattern.
        /// </summary>
        public ICommand AddUrlExclusionSourceCommand
        {
            get { return _addUrlExclusionSourceCommand ?? (_addUrlExclusionSourceCommand = new GenericCommand(AddUrlToExclude, true)); }
        } 

        public ICommand LoadExcludeUrlSourceFromTextFileCommand
        {
            get
            {
                return _loadExcludeUrlSourceFromTextFileCommand ??
                       (_loadExcludeUrlSourceFromTextFileCommand = new GenericCommand(LoadExcludeUrlFromTextFileCommandAction, true));
            }
        }

        public ICommand LoadExcludeUrlSourceFromCsvFileCommand
        {
            get
            {
                return _loadExcludeUrlSourceFromCsvFileCommand ??
                       (_loadExcludeUrlSourceFromCsvFileCommand = new GenericCommand(LoadExcludeUrlFromCsvCommandAction, true));
            }
        }

        public ICommand ClearExcludeUrlSourcesCommand
        {
            get
            {
                return _clearExcludeUrlSourcesCommand ??
                       (_clearExcludeUrlSourcesCommand = new GenericCommand(ClearExcludeUrlSourcesCommandAction, true));
            }
        }

        public ICommand AddUrlSourceCommand
        {
            get { return _addUrlSourceCommand ?? (_addUrlSourceCommand = new GenericCommand(AddUrlToIncludeCommandAction, true)); }
        }

        public ICommand LoadIncludeUrlSourceFromTextFileCommand
        {
            get
            {
                return _loadIncludeUrlSourceFromTextFileCommand ??
                       (_loadIncludeUrlSourceFromTextFileCommand = new GenericCommand(LoadIncludeUrlFromTextFileCommandAction, true));
            }
        }

        public ICommand LoadIncludeUrlSourceFromCsvFileCommand
        {
            get
            {
                return _loadIncludeUrlSourceFromCsvFileCommand ??
                       (_loadIncludeUrlSourceFromCsvFileCommand = new GenericCommand(LoadIncludeUrlFromCsvCommandAction, true));
            }
        }

        public ICommand ClearIncludeUrlSourcesCommand
        {
            get
            {
                return _clearIncludeUrlSourcesCommand ??
                       (_clearIncludeUrlSourcesCommand = new GenericCommand(ClearIncludeUrlSourcesCommandAction, true));
            }
        }

        #endregion

        #region Public Commands Helpers

        private void AddUrlToExclude(object parameter)
        {
            // Validation runs before the duplicate check, so an invalid value is never compared or
            // added and stays in the box for the user to correct.
            bool isUrlValid = UriValidator.Validate(ExcludeWebsite);

            if (!isUrlValid)
            {
                // The message goes to the one active MetroWindow: Cast throws if any open window
                // is not a MetroWindow, and Single throws unless exactly one window is active.
                // ShowMessageAsync is not awaited, so the method returns while the dialog is still
                // open.
                DialogManager.ShowMessageAsync(Application.Current.Windows.Cast<MahApps.Metro.Controls.MetroWindow>().Single(w => w.IsActive), "Source Validation",
                    "The value must be an absolute Uniform Resource Locater (URL).");
                return;
            }

            // The URL is added and the box cleared only when the list does not already contain it.
            // If it is already listed, nothing changes and the typed text stays in the box.
            if (!MiningSources.UrlsToExclude.Contains(new StringValue(ExcludeWebsite)))
            {
                MiningSources.UrlsToExclude.Add(new StringValue(ExcludeWebsite));
                ExcludeWebsite = String.Empty;
            }
        }

        private void AddUrlToIncludeCommandAction(object parameter)
        {
            bool isUrlValid = UriValidator.Validate(IncludeWebsite);

            if (!isUrlValid)
            {
                DialogManager.ShowMessageAsync(Application.Current.Windows.Cast<MahApps.Metro.Controls.MetroWindow>().Single(w => w.IsActive), "Source Validation",
                    "The value must be an absolute Uniform Resource Locater (URL).");
                return;
            }


            // Same rule as the exclude add: a URL already in the include list is not added again,
            // and the box then keeps its text.
            if (!MiningSources.UrlsToInclude.Contains(new StringValue(IncludeWebsite)))
            {
                MiningSources.UrlsToInclude.Add(new StringValue(IncludeWebsite));
                IncludeWebsite = String.Empty;
            }
        }

        private void LoadIncludeUrlFromTextFileCommandAction(object obj)
        {
            try
            {
                // Each string from the text file becomes a StringValue and is added only if the
                // include list lacks it. This skips repeats within the file as well as URLs
                // already listed. These entries are not checked with UriValidator.
                var list = Commands.LoadUrlsFromTextFile();
                foreach (var url in list)
                {
                    var sourceItem = new StringValue(url);

                    if (!MiningSources.UrlsToInclude.Contains(sourceItem))
                    {
                        MiningSources.UrlsToInclude.Add(sourceItem);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception while reading or adding logs a warning entry and writes the full
                // exception text to the system log. URLs added before the failure stay in the
                // list.
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Warning, "An error occurred when loading sources from a text file."));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
        }

        private void LoadIncludeUrlFromCsvCommandAction(object obj)
        {
            try
            {
                // Same flow as the text-file loader, with URLs read from a CSV file and failures
                // logged with the CSV wording.
                var list = Commands.LoadUrlsFromCsvFile();
                foreach (var url in list)
                {
                    var sourceItem = new StringValue(url);

                    if (!MiningSources.UrlsToInclude.Contains(sourceItem))
                    {
                        MiningSources.UrlsToInclude.Add(sourceItem);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Locator<EventLogManager>.Value.Add(new EventEntry(EventType.Warning, "An error occurred when loading sources from a CSV file."));
                Locator<DataRegistrar>.Value.SystemLog(ex.ToString());
            }
        }

        private void ClearIncludeUrlSourcesCommandAction(object obj)
        {
            // Empties the include list at once, with no confirmation.
            MiningSources.UrlsToInclude.Clear();
        }

        private void LoadExcludeUrlFromTextFileCommandAction(object obj)
        {
            // Mirrors the include text loader, but there is no try/catch here, so any exception
            // from Commands or from adding reaches whatever runs the command.
            var list = Commands.LoadUrlsFromTextFile();

            foreach (string url in list)
            {
                var sourceItem = new StringValue(url);

                if (!MiningSources.UrlsToExclude.Contains(sourceItem))
                {
                    MiningSources.UrlsToExclude.Add(sourceItem);
                }
            }
        }

        private void LoadExcludeUrlFromCsvCommandAction(object obj)
        {
            // Same as the exclude text loader, with URLs read from a CSV file; repeats are skipped
            // in the same way.
            var list = Commands.LoadUrlsFromCsvFile();

            foreach (string url in list)
            {
                var sourceItem = new StringValue(url);

                if (!MiningSources.UrlsToExclude.Contains(sourceItem))
                {
                    MiningSources.UrlsToExclude.Add(sourceItem);
                }
            }
        }

        private void ClearExcludeUrlSourcesCommandAction(object obj)
        {
            // Empties the exclude list at once, with no confirmation.
            MiningSources.UrlsToExclude.Clear();
        }

        #endregion

        #region PropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // The handler is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Returns an empty string for every property, so no field error is ever reported to the
        /// view.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return String.Empty;
            }
        }

        public string Error
        {
            // A null Error means the object as a whole never reports an error.
            get { return null; }
        }
        #endregion
    }
}
