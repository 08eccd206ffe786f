using System.ComponentModel;

namespace Dratanor.Library.MVVM
{
    /// <summary>
    /// A view model: it tells bound views about its property changes.
    /// </summary>
    public interface IViewModel : INotifyPropertyChanged
    {
    }
}
