/*
 * Receives a slow click and reports through the out flag whether it was handled.
 */
namespace Dratanor.UI.WpfControls.Interfaces {
  public interface ISlowclickReceiver {
    void OnSlowClick(out bool handled);
  }
}
