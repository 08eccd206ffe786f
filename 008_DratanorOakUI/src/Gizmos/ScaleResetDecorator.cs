/*
 * Wraps a child element in a gizmo whose render transform scales both axes by the scale service's
 * InverseScale. Layout sizes pass through the service's Transform before base measure or arrange,
 * and through InverseTransform afterwards. OnScaleChanged refreshes the transform and queues a new
 * layout pass.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.UI.Scaling;
using System;
using System.Windows;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Gizmos {
    public class ScaleResetDecorator : GizmoBase {
        private ScaleTransform _scaleTransform;

        public ScaleResetDecorator(IScaleService scaleService) :
            base(scaleService) {
            _scaleTransform = new ScaleTransform(scaleService.InverseScale,scaleService.InverseScale);
            RenderTransform = _scaleTransform;
        }

        public override string AutomationName {
            get { return "ScaleResetDecorator"; }
        }

        protected override Size ArrangeOverride(Size arrangeSize) {
            Size size = ScaleService.Transform(arrangeSize);
            // When Transform yields NaN, the original size is passed to base layout unchanged.
            if (size.IsNaN())
                size = arrangeSize;
            size = base.ArrangeOverride(size);
            return ScaleService.InverseTransform(size);
        }

        protected override Size MeasureOverride(Size constraint) {
            Size size = ScaleService.Transform(constraint);
            if (size.IsNaN())
                size = constraint;
            size = base.MeasureOverride(size);
            return ScaleService.InverseTransform(size);
        }

        protected override void OnDisposed() {
            // After the base cleanup, the child is disposed too if it implements IDisposable.
            base.OnDisposed();
            (Child as IDisposable)?.Dispose();
        }

        protected override void OnRender(DrawingContext drawingContext, Rect bounds) {
            //Nothing to do
        }

        protected override void OnScaleChanged() {
            // The same transform object is updated in place, so RenderTransform needs no
            // reassignment.
            _scaleTransform.ScaleX = _scaleTransform.ScaleY = ScaleService.InverseScale;
            // Measure and arrange are invalidated because the sizes they return depend on the
            // current scale.
            InvalidateMeasure();
            InvalidateArrange();
            base.OnScaleChanged();
        }
    }
}
