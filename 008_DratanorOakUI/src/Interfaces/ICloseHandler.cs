/*
 * Close hooks: HandleClosing reports cancel through an out parameter, and HandleClosed returns
 * nothing.
 */
namespace Dratanor.Oak.UI.Interfaces
{
    public interface ICloseHandler
    {
        void HandleClosed();
        void HandleClosing(out bool cancel);
    }
}
