/*
 * Draws a red box over the bounds of each page object on the slide model, as a translucent fill or
 * a one-unit border depending on the display mode, and draws nothing when disabled. The overlay
 * ignores hit testing and redraws when the model reports a change or the mode changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// Shows the bounds the page objects of the slide claim, filled or outlined, or nothing.
    /// </summary>
    public sealed class CollisionBoxCanvas : FrameworkElement, IDisposable
    {
        /// <summary>
        /// AffectsRender makes any change of mode trigger a fresh OnRender.
        /// </summary>
        public static readonly DependencyProperty OverlayDisplayModeProperty = DependencyProperty.Register(
            nameof(OverlayDisplayMode), typeof(CollisionBoxDisplayMode), typeof(CollisionBoxCanvas),
            new FrameworkPropertyMetadata(CollisionBoxDisplayMode.Disabled, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Alpha 64 of 255 gives roughly 25% opacity, so the slide stays visible beneath the fill.
        /// </summary>
        private static readonly Brush s_fill = new SolidColorBrush(Color.FromArgb(64, 255, 0, 0));
        private static readonly Pen s_border = new Pen(Brushes.Red, 1);

        private readonly ISlideInterfaceModel _slideInterfaceModel;
        private readonly IDisposable _subscription;

        public CollisionBoxCanvas(ISlideInterfaceModel slideInterfaceModel)
        {
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
            // Mouse input passes through the overlay to the slide beneath.
            IsHitTestVisible = false;
            // BeginInvoke queues the redraw on this element's dispatcher, so it runs on the UI
            // thread whichever thread raises Changed.
            _subscription = _slideInterfaceModel.Changed.Subscribe(_ => Dispatcher.BeginInvoke(new Action(InvalidateVisual)));
        }

        public CollisionBoxDisplayMode OverlayDisplayMode
        {
            get => (CollisionBoxDisplayMode)GetValue(OverlayDisplayModeProperty);
            set => SetValue(OverlayDisplayModeProperty, value);
        }

        public void Dispose()
        {
            // Ends the model subscription; a redraw already queued may still run once.
            _subscription.Dispose();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var mode = OverlayDisplayMode;
            if (mode == CollisionBoxDisplayMode.Disabled)
                return;

            foreach (var pageObject in _slideInterfaceModel.OfType<PageObjectSlideObject>())
            {
                // Fill passes only the brush and Border only the pen. Any other non-disabled mode
                // passes neither, so no rectangle is drawn.
                drawingContext.DrawRectangle(
                    mode == CollisionBoxDisplayMode.Fill ? s_fill : null,
                    mode == CollisionBoxDisplayMode.Border ? s_border : null,
                    pageObject.BoundingBox);
            }
        }
    }
}
