/*
 * Receives a double click and reports through the out flag whether it was handled.
 */
namespace Dratanor.UI.WpfControls.Interfaces {
  public interface IDoubleClickReceiver {
    void OnDoubleClick(out bool handled);
  }
}
