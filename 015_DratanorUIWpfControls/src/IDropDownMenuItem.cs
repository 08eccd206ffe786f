/*
 * A menu entry contract that exposes a click command and a selection event whose sender is typed
 * as the item.
 */
using System.Windows.Input;
using Dratanor.Events;

namespace Dratanor.UI.WpfControls {
  public interface IDropDownMenuItem {
    ICommand ClickCommand { get; }
    IEvent<IDropDownMenuItem, System.EventArgs> ItemSelected { get; }
  }
}
