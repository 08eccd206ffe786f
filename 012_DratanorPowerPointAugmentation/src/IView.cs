/*
 * A view's panes as an immutable array, the active pane, and a plain event raised when the active
 * pane changes.
 */
using System.Collections.Immutable;
using Dratanor.Events;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IView
    {
        IPane ActivePane { get; }
        ImmutableArray<IPane> Panes { get; }
        IEvent<IView, System.EventArgs> ActivePaneChanged { get; }
    }
}
