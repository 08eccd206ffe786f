/*
 * Declares no state or behaviour beyond ViewModelBase; the constructor does nothing.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class StaticDataServiceTrackerVM : ViewModelBase
    {
        #region Constructors

        public StaticDataServiceTrackerVM()
        {
        }

        #endregion
    }

}
