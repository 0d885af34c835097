/*
 * Records one mining run's start time, current mining state and optional end time, raising
 * PropertyChanged on every assignment so bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using QuaviTro.WebBandit.Annotations;

namespace QuaviTro.WebBandit.Models.ValueTypes
{
    public class MiningRunTime : INotifyPropertyChanged
    {
        private DateTime _startTime;
        private MiningState _miningState;
        /// <summary>
        /// Nullable, so a run can have a start time with no end time recorded.
        /// </summary>
        private DateTime? _endTime;

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                OnPropertyChanged();
            }
        }

        public MiningState MiningState
        {
            get { return _miningState; }
            set
            {
                _miningState = value;
                OnPropertyChanged();
            }
        }

        public DateTime? EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler to a local first means a subscriber removed on another thread
        /// between the check and the call cannot cause a null invocation.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
