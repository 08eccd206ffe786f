/*
 * Declares what a toggle group member exposes: its own layer, its neighbours' layers, which the
 * group sets, and an event for when its own layer changes.
 */
using Dratanor.Events;

namespace Dratanor.UI.WpfControls.Interfaces
{
    public interface IToggleGroupItem
    {
        ToggleGroupControlLayer Layer { get; }
        ToggleGroupControlLayer NextItemLayer { get; set; }
        ToggleGroupControlLayer PreviousItemLayer { get; set; }
        IEvent<IToggleGroupItem, System.EventArgs> LayerChanged { get; }
    }
}
