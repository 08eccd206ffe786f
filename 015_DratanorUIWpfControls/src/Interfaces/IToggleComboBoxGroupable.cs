/*
 * Declares a toggle group item that also reports an inherit flag and an event for when that flag
 * changes.
 */
using Dratanor.Events;
using Dratanor.Library;
using Dratanor.Library.MVVM;

namespace Dratanor.UI.WpfControls.Interfaces
{
    public interface IToggleComboBoxGroupable : IToggleGroupItem
    {
        bool IsInherit { get; }
        IEvent<IViewModel, System.EventArgs> IsInheritChanged { get; }
    }
}
