using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A property editor shown together with a selector of the mode its value is set in.
    /// </summary>
    public abstract class PropertyModeEditVM : ViewModelBase
    {
        public abstract IViewable ModeSelector { get; }
    }
}
