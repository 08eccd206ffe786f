/*
 * Empty view model with no state or behaviour beyond what its base class provides.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class AutomaticColorKeyVM : ViewModelBase
    {
        public AutomaticColorKeyVM()
        {
        }
    }
}
