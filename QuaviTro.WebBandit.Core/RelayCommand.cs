using System;

namespace QuaviTro.WebBandit.Core
{
    /// <summary>
    /// A GenericCommand that is always enabled and hands its parameter to an action, such as the
    /// window a close button passes.
    /// </summary>
    public class RelayCommand : GenericCommand
    {
        /// <summary>Initializes a new instance of the <see cref="RelayCommand"/> class.</summary>
        /// <param name="execute">The action to run.</param>
        public RelayCommand(Action<object> execute) : base(execute, true)
        {
        }
    }
}
