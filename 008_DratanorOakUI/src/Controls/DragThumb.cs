/*
 * A transparent control that cannot take focus and turns left-button press, move and release into
 * click and drag events. A single left press establishes subtree mouse capture, records the origin
 * and sets an optional override cursor. Each later move reports the offset from that origin, but
 * DragStarted and the deltas only begin once the horizontal and vertical movement together reach 2
 * units. Release frees capture and raises DragCompleted, or Clicked when that threshold was never
 * reached. Capture loss, an exception while handling, or CancelDrag clears the cursor, releases
 * capture and raises DragCanceled. The public overloads that take a position callback run the same
 * logic without real mouse events.
 */
namespace Dratanor.Oak.UI.Controls
{
   using Dratanor.Events;
   using Dratanor.Library;
   using Dratanor.Oak.UI.EventArguments;
   using Dratanor.UI.WpfControls.Shared;
   using System;
   using System.Diagnostics.CodeAnalysis;
   using System.Windows;
   using System.Windows.Controls;
   using System.Windows.Input;
   using System.Windows.Media;

   [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
   public class DragThumb : Control
   {
      static DragThumb()
      {
         // Overrides the inherited default so the thumb cannot take keyboard focus.
         UIElement.FocusableProperty.OverrideMetadata(typeof(DragThumb), new FrameworkPropertyMetadata(BooleanBoxes.FalseBox));
      }

      public DragThumb()
      {
         // Both constructors create the capture service before calling Subscribe, because
         // Subscribe reads that service's CaptureReleased event.
         _mouseCaptureService = new MouseCaptureService<DragThumb>(this, CaptureMode.SubTree, true);

         Subscribe();
      }

      /// <summary>
      /// Lets the caller choose how the capture service is built; otherwise it behaves like the
      /// parameterless constructor.
      /// </summary>
      public DragThumb(IMouseCaptureServiceFactory mouseCaptureServiceFactory)
      {
         _mouseCaptureService = mouseCaptureServiceFactory.Create<DragThumb>(this, CaptureMode.SubTree, true);

         Subscribe();
      }

      public IEvent<DragThumb, EventArgs> Clicked => _clicked.Get();

      public IEvent<DragThumb, EventArgs> DragCanceled => _dragCanceled.Get();

      public IEvent<DragThumb, DragThumbEventArgs> DragCompleted => _dragCompleted.Get();

      public IEvent<DragThumb, DragThumbEventArgs> DragDelta => _dragDelta.Get();

      public IEvent<DragThumb, EventArgs> DragStarted => _dragStarted.Get();

      /// <summary>
      /// Applied application-wide through Mouse.OverrideCursor while dragging, and null leaves the
      /// cursor alone. The default, Cursors.None, hides the pointer during a drag.
      /// </summary>
      public Cursor OverrideCursorDuringDrag { get; set; } = Cursors.None;

      public void CancelDrag()
      {
         if (!_isDragging)
            return;

         // The flag is cleared first, so if releasing capture raises CaptureReleased, the
         // re-entrant CancelDrag returns early and DragCanceled is raised only once.
         this._isDragging = false;
         CancelDragUnsync();
      }

      /// <summary>
      /// Does the cleanup without checking or changing the drag flag, so callers must clear it
      /// first.
      /// </summary>
      private void CancelDragUnsync()
      {
         Mouse.OverrideCursor = null;
         _mouseCaptureService.ReleaseCapture();

         _dragCanceled.Raise(this, EventArgs.Empty);
      }

      private DragThumbEventArgs GenerateDragEventArgs(Func<IInputElement, Point> getPosition)
      {
         var position = getPosition(this);
         // Gives the offset from the press point: origin (10,10) and pointer (15,7) give deltas 5
         // and -3, and the absolute position is passed along as well.
         var args = position - _origin;

         return new DragThumbEventArgs(args.X, args.Y, position);
      }

      private void MouseCaptureServiceOnCaptureReleased(IMouseCaptureService sender, EventArgs args)
      {
         this.CancelDrag();
      }

      protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
      {
         // Second and later clicks of a multi-click are left unhandled, start no drag and skip the
         // base handler.
         if (e.ClickCount >= 2)
         {
            return;
         }

         e.Handled = true;
         this.StartDrag(e.GetPosition);

         base.OnMouseLeftButtonDown(e);
      }

      protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
      {
         this.OnMouseLeftButtonUp(e.GetPosition);

         base.OnMouseLeftButtonUp(e);
      }

      public void OnMouseLeftButtonUp(Func<IInputElement, Point> getPosition)
      {
         if (_isDragging)
         {
            // Cleared before capture is released, so a CaptureReleased notification that follows
            // cannot turn the completion into a cancel.
            _isDragging = false;

            try
            {
               var args = GenerateDragEventArgs(getPosition);

               Mouse.OverrideCursor = null;
               _mouseCaptureService.ReleaseCapture();

               // A press and release that never moved 2 units counts as a click, not a drag.
               if (_isDragStartRaised)
               {
                  _dragCompleted.Raise(this, args);
               }
               else
               {
                  _clicked.Raise(this, args);
               }
            }
            catch
            {
               CancelDragUnsync();
            }
         }
         else
         {
            // A release with no active drag, such as one after a double-click or a failed capture,
            // still raises Clicked with empty arguments.
            _clicked.Raise(this, EventArgs.Empty);
         }
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
         base.OnMouseMove(e);

         this.OnMouseMove(e.GetPosition);
      }

      public void OnMouseMove(Func<IInputElement, Point> getPosition)
      {
         if (_isDragging)
         {
            try
            {
               var args = GenerateDragEventArgs(getPosition);

               if (!_isDragStartRaised)
               {
                  // Uses the sum of absolute deltas: (1, 0.5) gives 1.5 and is ignored, while
                  // (1.5, 0.5) gives 2.0, which starts the drag and also sends its first delta.
                  if (Math.Abs(args.HorizontalDelta) + Math.Abs(args.VerticalDelta) < 2.0)
                     return;

                  _isDragStartRaised = true;
                  _dragStarted.Raise(this, EventArgs.Empty);
               }

               _dragDelta.Raise(this, args);
            }
            catch
            {
               this.CancelDrag();
            }
         }
      }

      protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
      {
         // Raises Clicked with the mouse event itself as arguments, whatever the drag state.
         _clicked.Raise(this, e);

         base.OnMouseRightButtonUp(e);
      }

      protected override void OnRender(DrawingContext drawingContext)
      {
         // Filling the bounds with a transparent brush makes the whole area respond to hit testing
         // without any visible content.
         drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
      }

      public void StartDrag(Func<IInputElement, Point> getPosition)
      {
         // Throws if called from a thread other than the one that owns the thumb.
         this.VerifyAccess();

         if (_isDragging)
            return;

         try
         {
            // If capture cannot be obtained, no drag begins and no event is raised.
            if (!_mouseCaptureService.EstablishCapture())
               return;

            var position = getPosition(this);

            this._origin = position;
            this._isDragging = true;
            // Reset for each drag, so every new drag must pass the movement threshold again.
            this._isDragStartRaised = false;

            if (OverrideCursorDuringDrag != null)
               Mouse.OverrideCursor = OverrideCursorDuringDrag;
         }
         catch
         {
            this.CancelDrag();
         }
      }

      private void Subscribe()
      {
         _listener.SubscribeWeak<IMouseCaptureService, EventArgs>(_mouseCaptureService.CaptureReleased, MouseCaptureServiceOnCaptureReleased);
      }

      private EventSource<DragThumb, EventArgs> _clicked;
      private EventSource<DragThumb, EventArgs> _dragCanceled;
      private EventSource<DragThumb, DragThumbEventArgs> _dragCompleted;
      private EventSource<DragThumb, DragThumbEventArgs> _dragDelta;
      private EventSource<DragThumb, EventArgs> _dragStarted;
      private bool _isDragging;
      private bool _isDragStartRaised;
      private EventListener _listener;
      private IMouseCaptureService _mouseCaptureService;
      private Point _origin;
   }
}
