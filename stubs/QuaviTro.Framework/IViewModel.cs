// Stand-in for the maker's framework library (QuaviTro.Framework), which no registry serves: only the members this tree calls, written from its callers.
using System.ComponentModel;

namespace QuaviTro.Framework
{
    /// <summary>
    /// A view model: an object that tells its bindings when a property changes.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged
    {
    }
}
