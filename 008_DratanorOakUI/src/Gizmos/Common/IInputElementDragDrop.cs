/*
 * Reports a drag on an input element through observable streams for start, preview, move,
 * completion and cancellation. Each stream uses an event type nested in InputElementDragDrop. The
 * drag also exposes IsDragging and a settable IsEnabled switch, and it is disposable. The factory
 * creates one for a gizmo that must be both a UIElement and an IInputElement.
 */
using System;
using Dratanor.Oak.UI.Gizmos.Common;
using System.Windows;
using Grunt.Chromatics;
using Dratanor.Library.Geometry;
using static Dratanor.Oak.UI.Gizmos.Common.InputElementDragDrop;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Dratanor.Oak.UI.Controls;
using Dratanor.Foundation.System.Windows;
using Dratanor.Foundation.Observables;
using System.Windows.Threading;
using IDisposable = System.IDisposable;
using Point = System.Windows.Point;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IInputElementDragDrop : IDisposable
    {
        IObservable<CancelEvent> Cancelled { get; }
        IObservable<CompleteEvent> Completed { get; }
        bool IsDragging { get; }
        bool IsEnabled { get; set; }
        IObservable<MoveEvent> Moved { get; }
        IObservable<PreviewEvent> Preview { get; }
        IObservable<StartEvent> Started { get; }
    }

    public interface IInputElementDragDropFactory
    {
        /// <summary>
        /// handleMouseDown defaults to false and useThreshold to true unless the caller passes
        /// other values.
        /// </summary>
        IInputElementDragDrop Create<T>(T gizmo, bool handleMouseDown = false, bool useThreshold = true)
            where T : UIElement, IInputElement;
    }
}
