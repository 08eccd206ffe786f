/*
 * Converts raw left-button mouse events on one element into a drag lifecycle published as Rx
 * streams. Pressing captures the mouse and emits Preview. The first move that clears the threshold
 * sets IsDragging and emits Started, and after that every move emits Moved. Releasing emits
 * Completed, while a lost capture or Escape emits Cancelled. The handlers share the press point
 * and the last offset, and Reset always runs before an end event is raised.
 */
using System;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Input;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// Turns left-button presses, moves and releases on an element into a drag: a press previews,
    /// moving past the system drag threshold (or at once, without threshold) starts it, each move
    /// reports the offset from the press point, and releasing completes it. Escape or losing the
    /// mouse capture cancels it.
    /// </summary>
    public sealed class InputElementDragDrop : IInputElementDragDrop
    {
        public sealed record StartEvent(Point Position);

        public sealed record PreviewEvent(Point Position);

        public sealed record MoveEvent(Vector Offset, Point Position);

        public sealed record CompleteEvent(Vector Offset, Point Position);

        public sealed record CancelEvent(Vector Offset);

        private readonly Subject<CancelEvent> _cancelled = new();
        private readonly Subject<CompleteEvent> _completed = new();
        private readonly UIElement _element;
        private readonly bool _handleMouseDown;
        private readonly Subject<MoveEvent> _moved = new();
        private readonly Subject<PreviewEvent> _preview = new();
        private readonly Subject<StartEvent> _started = new();
        private readonly bool _useThreshold;
        private bool _isPressed;
        private Point _origin;
        /// <summary>
        /// Last offset from the press point, updated only on moves; Completed and Cancelled report
        /// this value, not one recomputed at the release position.
        /// </summary>
        private Vector _offset;

        public InputElementDragDrop(UIElement element, bool handleMouseDown, bool useThreshold)
        {
            _element = element ?? throw new ArgumentNullException(nameof(element));
            _handleMouseDown = handleMouseDown;
            _useThreshold = useThreshold;

            _element.MouseLeftButtonDown += OnMouseLeftButtonDown;
            _element.MouseMove += OnMouseMove;
            _element.MouseLeftButtonUp += OnMouseLeftButtonUp;
            _element.LostMouseCapture += OnLostMouseCapture;
            _element.KeyDown += OnKeyDown;
        }

        public IObservable<CancelEvent> Cancelled => _cancelled;

        public IObservable<CompleteEvent> Completed => _completed;

        public bool IsDragging { get; private set; }

        public bool IsEnabled { get; set; } = true;

        public IObservable<MoveEvent> Moved => _moved;

        public IObservable<PreviewEvent> Preview => _preview;

        public IObservable<StartEvent> Started => _started;

        public void Dispose()
        {
            _element.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            _element.MouseMove -= OnMouseMove;
            _element.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            _element.LostMouseCapture -= OnLostMouseCapture;
            _element.KeyDown -= OnKeyDown;
            _started.OnCompleted();
            _moved.OnCompleted();
            _completed.OnCompleted();
            _cancelled.OnCompleted();
            _preview.OnCompleted();
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsEnabled is checked only here, so turning it off during a press does not stop a
            // drag already under way.
            if (!IsEnabled) return;
            _isPressed = true;
            _origin = e.GetPosition(_element);
            _offset = default;
            // Capture keeps moves and the release coming to this element even when the pointer
            // leaves it, and lets a loss of capture signal a cancel.
            _element.CaptureMouse();
            _preview.OnNext(new PreviewEvent(_origin));
            if (_handleMouseDown) e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isPressed) return;
            var position = e.GetPosition(_element);
            _offset = position - _origin;

            if (!IsDragging)
            {
                // The drag stays pending only while both axes are under their thresholds, and a
                // move that reaches either one starts it. Example with both thresholds at 4:
                // offset (3, 2) returns here, while offset (5, 0) starts the drag.
                if (_useThreshold
                    && Math.Abs(_offset.X) < SystemParameters.MinimumHorizontalDragDistance
                    && Math.Abs(_offset.Y) < SystemParameters.MinimumVerticalDragDistance)
                    return;
                IsDragging = true;
                _started.OnNext(new StartEvent(_origin));
            }

            // The move that starts the drag also emits Moved, so subscribers see a move right
            // after Started.
            _moved.OnNext(new MoveEvent(_offset, position));
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isPressed) return;
            var wasDragging = IsDragging;
            // A press released before the threshold was passed ends quietly: no Completed is
            // raised and the event stays unhandled, so the click still reaches other handlers.
            Reset();
            if (wasDragging)
            {
                _completed.OnNext(new CompleteEvent(_offset, e.GetPosition(_element)));
                e.Handled = true;
            }
        }

        private void OnLostMouseCapture(object sender, MouseEventArgs e) => Cancel();

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Escape is ignored while the button is only pressed and no drag has started; it is
            // marked handled only when it actually cancels a drag.
            if (e.Key != Key.Escape || !IsDragging) return;
            Cancel();
            e.Handled = true;
        }

        private void Cancel()
        {
            if (!_isPressed) return;
            var wasDragging = IsDragging;
            Reset();
            if (wasDragging)
                _cancelled.OnNext(new CancelEvent(_offset));
        }

        private void Reset()
        {
            // The pressed flag is cleared before capture is released because ReleaseMouseCapture
            // raises LostMouseCapture, and Cancel must then find nothing pressed so that a
            // completion is not followed by a cancel.
            _isPressed = false;
            IsDragging = false;
            if (_element.IsMouseCaptured)
                _element.ReleaseMouseCapture();
        }
    }
}
