/*
 * Supplies the status bar's live figures: counts of processed and disallowed URLs, the URL in
 * progress, memory and CPU usage, and the run's duration. Each of the three URL-related setters
 * also derives a matching Visibility property, so the view can hide an item that has nothing to
 * show. Every setter raises PropertyChanged, even when the value is unchanged. Clear and Update
 * touch only the URL figures and the duration, leaving memory and CPU values as they were.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using QuaviTro.WebBandit.Annotations;

namespace QuaviTro.WebBandit.Models.Models
{
    public class InfobarModel : INotifyPropertyChanged, IUpdate<InfobarModel>, IModel
    {
        private long _urlsProcessed;
        public long UrlsProcessed
        {
            get { return _urlsProcessed; }
            set
            {
                _urlsProcessed = value;
                OnPropertyChanged();
                // Derived after the count's own notification: 0 gives Collapsed and 12 gives
                // Visible; a negative count is also Collapsed.
                IsUrlsProcessedVisible = UrlsProcessed > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Until UrlsProcessed is first assigned, this holds the enum default, Visibility.Visible.
        /// </summary>
        private Visibility _isUrlsProcessedVisible;
        public Visibility IsUrlsProcessedVisible
        {
            get { return _isUrlsProcessedVisible; }
            set
            {
                _isUrlsProcessedVisible = value;
                OnPropertyChanged();
            }
        }

        private long _urlsDisallowed;
        public long UrlsDisallowed
        {
            get { return _urlsDisallowed; }
            set
            {
                _urlsDisallowed = value;
                OnPropertyChanged();
                // Same rule as for processed URLs: any count above zero shows the item.
                IsUrlsDisallowedVisible = UrlsDisallowed > 0 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private Visibility _isUrlsDisallowedVisible;
        public Visibility IsUrlsDisallowedVisible
        {
            get { return _isUrlsDisallowedVisible; }
            set
            {
                _isUrlsDisallowedVisible = value;
                OnPropertyChanged();
            }
        }

        private string _urlBeingProcessed;
        public string UrlBeingProcessed
        {
            get { return _urlBeingProcessed; }
            set
            {
                _urlBeingProcessed = value;
                OnPropertyChanged();
                // Null, empty or whitespace-only text such as "  " collapses the item; any other
                // text shows it.
                IsUrlBeingProcessedVisible = !string.IsNullOrWhiteSpace(UrlBeingProcessed) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private Visibility _isUrlBeingProcessedVisible;
        public Visibility IsUrlBeingProcessedVisible
        {
            get { return _isUrlBeingProcessedVisible; }
            set
            {
                _isUrlBeingProcessedVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the raw double as assigned; no unit conversion or scaling is applied here.
        /// </summary>
        private double _applicationWorkingSetMemoryUsage;
        public double ApplicationWorkingSetMemoryUsage
        {
            get { return _applicationWorkingSetMemoryUsage; }
            set
            {
                _applicationWorkingSetMemoryUsage = value;
                OnPropertyChanged();
            }
        }

        private double _applicationPrivateMemoryUsage;
        public double ApplicationPrivateMemoryUsage
        {
            get { return _applicationPrivateMemoryUsage; }
            set
            {
                _applicationPrivateMemoryUsage = value;
                OnPropertyChanged();
            }
        }

        private double _applicationTotalMemoryUsage;
        public double ApplicationTotalMemoryUsage
        {
            get { return _applicationTotalMemoryUsage; }
            set
            {
                _applicationTotalMemoryUsage = value;
                OnPropertyChanged();
            }
        }

        private float _applicationCpuUsage;
        public float ApplicationCpuUsage
        {
            get { return _applicationCpuUsage; }
            set
            {
                _applicationCpuUsage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Not computed from MiningRunTime here; it is assigned directly or copied in by Update.
        /// </summary>
        private TimeSpan _miningRunDuration;
        public TimeSpan MiningRunDuration
        {
            get { return _miningRunDuration; }
            set
            {
                _miningRunDuration = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter reports itself
        /// without passing a string.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Each assignment goes through its setter, so the three Visibility properties collapse and
        /// listeners are notified of every reset value.
        /// </summary>
        public void Clear()
        {
            UrlsProcessed = 0;
            UrlsDisallowed = 0;
            UrlBeingProcessed = null;
            MiningRunDuration = TimeSpan.Zero;
        }

        /// <summary>
        /// Copies the same four values that Clear resets, going through the setters so visibility
        /// follows; a null replacement is ignored.
        /// </summary>
        public void Update(InfobarModel replacement)
        {
            if (replacement != null)
            {
                UrlsProcessed = replacement.UrlsProcessed;
                UrlsDisallowed = replacement.UrlsDisallowed;
                UrlBeingProcessed = replacement.UrlBeingProcessed;
                MiningRunDuration = replacement.MiningRunDuration;
            }
        }
    }
}
