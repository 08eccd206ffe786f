// Stand-in for the GongSolutions.Wpf.DragDrop library (drag and drop between WPF items controls,
// handled by view models), which no registry serves: the handler interfaces, the information they
// are given, and the attached properties that run a drag from an items control and a drop onto one.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// A view model that lets items be dragged out of the items control it is attached to.
    /// </summary>
    public interface IDragSource
    {
        bool CanStartDrag(IDragInfo dragInfo);

        /// <summary>
        /// Sets the data and the allowed effects; a drag without data does not start.
        /// </summary>
        void StartDrag(IDragInfo dragInfo);

        void Dragging(IDraggingInfo draggingInfo);

        void Dropped(IDropInfo dropInfo);

        void DragCancelled();

        /// <summary>
        /// True where the handler dealt with an exception thrown during the drag.
        /// </summary>
        bool TryCatchOccurredException(Exception exception);
    }

    /// <summary>
    /// A view model that takes drops on the items control it is attached to.
    /// </summary>
    public interface IDropTarget
    {
        /// <summary>
        /// Sets the effects (and the adorner) a drop at this place would have.
        /// </summary>
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    public interface IDragInfo
    {
        object Data { get; set; }

        DragDropEffects Effects { get; set; }

        /// <summary>
        /// Where the drag started, relative to the dragged item's container.
        /// </summary>
        Point PositionInDraggedItem { get; }

        object SourceItem { get; }
    }

    public interface IDraggingInfo
    {
        object Data { get; }

        Point Position { get; }
    }

    public interface IDropInfo
    {
        object Data { get; }

        Type DropTargetAdorner { get; set; }

        DragDropEffects Effects { get; set; }

        /// <summary>
        /// The gap the item would be put into: 0 before the first item, Count after the last.
        /// </summary>
        int InsertIndex { get; }

        object TargetItem { get; }
    }
}
