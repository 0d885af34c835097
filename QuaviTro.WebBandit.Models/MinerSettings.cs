namespace QuaviTro.WebBandit.Models
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using Annotations;
    using Core;

    /// <summary>
    /// Every setter raises PropertyChanged even when the value is unchanged. Clear and Update
    /// therefore notify once per property.
    /// </summary>
    public class MinerSettings : IUpdate<MinerSettings>, INotifyPropertyChanged
    {
        /// <summary>The _id</summary>
        private Guid _id;

        /// <summary>Initializes a new instance of the <see cref="MinerSettings"/> class.</summary>
        public MinerSettings()
        {
            // Clear sets every field to its empty default. IconImageLocalPath gets its value
            // through the IconImagePath setter.
            Clear();
        }

        /// <summary>Gets or sets the identifier.</summary>
        public Guid Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                // The name is passed as a literal and must match the property name, or bindings
                // will not refresh.
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        ///   Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        private string _displayName;

        /// <summary>Gets or sets a value indicating whether this instance is selected.</summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private bool _isSelected;

        /// <summary>
        ///   Gets or sets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            get
            {
                return _tooltip;
            }
            set
            {
                _tooltip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        private string _tooltip;

        /// <summary>
        ///   Gets or sets the order.
        /// </summary>
        /// <value>The order.</value>
        public int Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
                OnPropertyChanged("Order");
            }
        }

        private int _order;

        /// <summary>
        ///   Gets or sets the icon image path.
        /// </summary>
        /// <value>The icon image path.</value>
        public string IconImagePath
        {
            get
            {
                return _iconImagePath;
            }
            set
            {
                _iconImagePath = value;
                // Every change to IconImagePath also recomputes IconImageLocalPath, including from
                // Clear and Update. IconImageLocalPath is notified first, then IconImagePath.
                IconImageLocalPath = value;
                OnPropertyChanged("IconImagePath");
            }
        }

        /// <summary>
        ///   Gets or sets the icon image local path.
        /// </summary>
        /// <value>The icon image local path.</value>
        [XmlIgnore]
        public string IconImageLocalPath
        {
            get
            {
                return _iconImageLocalPath;
            }
            set
            {
                // Null, empty or whitespace input gives null. Anything else is resolved through
                // PathHelper.GetApplicationPath. Not written to XML, because setting IconImagePath
                // on load derives it again.
                _iconImageLocalPath = string.IsNullOrWhiteSpace(value) ? null : PathHelper.GetApplicationPath(value);
                OnPropertyChanged("IconImageLocalPath");
            }
        }

        private string _iconImagePath;

        private string _iconImageLocalPath;


        /// <summary>Empties this instance.</summary>
        public void Clear()
        { 
            // Guid.Empty stands for "no identifier".
            Id = Guid.Empty;
            DisplayName = null;
            IsSelected = false;
            ToolTip = null;
            Order = 0;
            IconImagePath = null;
        }

        /// <summary>Updates from replacement.</summary>
        /// <param name="replacement">The replacement.</param>
        public void Update(MinerSettings replacement)
        {
            // A null replacement leaves this instance untouched and throws nothing.
            if (replacement != null)
            {
                Id = replacement.Id;
                DisplayName = replacement.DisplayName;
                IsSelected = replacement.IsSelected;
                ToolTip = replacement.ToolTip;
                Order = replacement.Order;
                // IconImageLocalPath is not copied. It is derived again from the path against this
                // application's location.
                IconImagePath = replacement.IconImagePath;
            }
        }

        /// <summary>Creates the specified identifier.</summary>
        /// <param name="id">The identifier.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        /// <param name="tooltip">The tooltip.</param>
        /// <param name="order">The order.</param>
        /// <param name="iconImagePath">The icon image path.</param>
        /// <returns>MinerSettings.</returns>
        public static MinerSettings Create(Guid id, string displayName, bool isSelected, string tooltip, int order, string iconImagePath)
        {
            // The initializer runs after the constructor's Clear and goes through the setters, so
            // IconImageLocalPath is derived here too.
            return new MinerSettings
            {
                Id = id,
                DisplayName = displayName,
                IsSelected = isSelected,
                ToolTip = tooltip,
                Order = order,
                IconImagePath = iconImagePath
            };
        }

        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Notifies the property changed.</summary>
        /// <param name="propertyName">The name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional reads the delegate once, so a handler removed between the check
            // and the call cannot cause a NullReferenceException.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
