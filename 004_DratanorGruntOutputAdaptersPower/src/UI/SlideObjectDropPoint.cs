/*
 * Draws a rectangular target on a canvas at a slot's position and turns clicks inside its child
 * drop point into a bubbling SelectPosition event that carries the slot. The outline is dashed and
 * the fill invisible until the mouse is over the element or its children, when both switch to
 * hover brushes. Pen width comes from the scale service's hairline, and the element repaints
 * whenever that service reports a scale change, so the outline keeps up with zoom.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Dratanor.Events;
    using Dratanor.Oak.UI.Gizmos;
    using Dratanor.Oak.UI.Scaling;
    using Positioning;

    public class SlideObjectDropPoint : Decorator
    {
        /// <summary>
        /// Registered as bubbling, so one ancestor can listen for selections from every drop point.
        /// </summary>
        public static readonly RoutedEvent SelectPositionEvent;
        private static Brush s_fillHover;
        private static Brush s_fill;
        private static Brush s_penBrushHover;
        private static Brush s_penBrush;
        private readonly IScaleService _scaleService;
        private readonly Slot _slotPosition;
        private bool _isMouseOver;
        private EventListener _listener;

        static SlideObjectDropPoint()
        {
            SelectPositionEvent = EventManager.RegisterRoutedEvent(
                "SelectPosition",
                RoutingStrategy.Bubble,
                typeof(SelectPositionEventHandler),
                typeof(SlideObjectDropPoint));

            s_penBrush = new SolidColorBrush(Color.FromArgb(0xff, 0x4a, 0x55, 0x68));
            s_penBrush.Freeze();

            s_penBrushHover = new SolidColorBrush(Color.FromArgb(0xff, 0x64, 0xd5, 0xca));
            s_penBrushHover.Freeze();

            // The resource brush is cloned before its opacity changes so the application-wide
            // resource is left as is; this needs Application.Current with that key, otherwise
            // Clone is called on null and the type fails to initialize.
            s_fill = ((Brush)Application.Current.Resources["Teal.Light"]).Clone();
            s_fill.Opacity = 0.0;
            s_fill.Freeze();

            s_fillHover = new SolidColorBrush(Color.FromArgb(0x66, 0x64, 0xd5, 0xca));
            s_fillHover.Freeze();
        }

        public SlideObjectDropPoint(Slot slotPosition, IScaleService scaleService)
        {
            this._slotPosition = slotPosition ?? throw new ArgumentNullException(nameof(slotPosition));
            this._scaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));

            // Size and canvas offset are read from the slot once, so later changes to the slot do
            // not move this element.
            this.Width = slotPosition.Position.Width;
            this.Height = slotPosition.Position.Height;
            Canvas.SetLeft(this, slotPosition.Position.Left);
            Canvas.SetTop(this, slotPosition.Position.Top);

            // Repaints on scale changes because the outline thickness depends on the current
            // hairline.
            this._listener.SubscribeWeak<IScaleService, EventArgs>(
                this._scaleService.ScaleChanged,
                this.ScaleServiceOnScaleChanged);

            this.Child = new ScaleResetDecorator(this._scaleService)
             {
                 Child = new PositionDropPoint
                 {
                     VerticalAlignment = VerticalAlignment.Top,
                     HorizontalAlignment = HorizontalAlignment.Left,
                     Margin = new Thickness(-20.0)
                 }
             };

            // Catches Click bubbling up from any button inside the child; the click is not marked
            // handled, so it keeps bubbling after SelectPosition is raised.
            this.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(this.ButtonOnClick));
        }

        private void ButtonOnClick(object sender, RoutedEventArgs e)
        {
            this.RaiseEvent(new SelectPositionEventArgs(SelectPositionEvent, this, this._slotPosition));
        }

        private void ScaleServiceOnScaleChanged(IScaleService sender, EventArgs args)
        {
            this.InvalidateVisual();
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            var result = base.HitTestCore(hitTestParameters);
            // Hits on this element's own rectangle are dropped so the mouse reaches what lies
            // beneath; hits on the child still count and still raise mouse enter and leave here.
            if (result?.VisualHit == this)
            {
                return null;
            }

            return result;
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            this._isMouseOver = true;
            this.InvalidateVisual();
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            this._isMouseOver = false;
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Brush fill;
            Pen pen;

            if (this._isMouseOver)
            {
                fill = s_fillHover;
                // A new pen is built on each render because its thickness follows the current
                // hairline.
                pen = new Pen(s_penBrushHover, this._scaleService.Hairline);
            }
            else
            {
                fill = s_fill;
                pen = new Pen(s_penBrush, this._scaleService.Hairline) { DashStyle = DashStyles.Dash };
            }

            drawingContext.DrawRectangle(
                fill,
                pen,
                new Rect(0.0, 0.0, this.ActualWidth, this.ActualHeight));
        }
    }
}
