/*
 * Each call builds a new InputElementDragDrop from the gizmo and the two flags as given, so every
 * caller gets its own drag handling object and never a shared one.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// Creates the drag handling of a gizmo.
    /// </summary>
    public sealed class InputElementDragDropFactory : IInputElementDragDropFactory
    {
        public IInputElementDragDrop Create<T>(T gizmo, bool handleMouseDown = false, bool useThreshold = true)
            where T : UIElement, IInputElement
        {
            return new InputElementDragDrop(gizmo, handleMouseDown, useThreshold);
        }
    }
}
