using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Design
{
    /// <summary>
    /// Design-time content with no data, shown wherever a designer needs some view model.
    /// </summary>
    public sealed class DebugVM : ViewModelBase
    {
    }
}
