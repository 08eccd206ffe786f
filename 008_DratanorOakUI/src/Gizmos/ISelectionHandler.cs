/*
 * Receives mouse down together with modifier keys, then mouse move and mouse up event arguments.
 */
using System.Windows.Input;
using Dratanor.Input;

namespace Dratanor.Oak.UI.Gizmos
{
    public interface ISelectionHandler
    {
        void OnMouseDown(ModifierKey key, MouseButtonEventArgs args);
        void OnMouseMove(MouseEventArgs args);
        void OnMouseUp(MouseButtonEventArgs args);
    }
}
