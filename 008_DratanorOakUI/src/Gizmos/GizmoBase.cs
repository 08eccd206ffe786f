using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.Oak.UI.Scaling;
using Dratanor.UI.Interfaces;
using Dratanor.UI.Services;

namespace Dratanor.Oak.UI.Gizmos
{
    /// <summary>
    /// Base of the interactive overlays drawn over a page object. It draws in the page's scale,
    /// snapped to the guidelines a gizmo names, redraws when the scale changes and is disposed
    /// together with its overlay.
    /// </summary>
    public abstract class GizmoBase : Decorator, IAutomationHost, IDisposable
    {
        private EventListener _listener;
        private bool _isDisposed;

        protected GizmoBase(IScaleService scaleService)
        {
            ScaleService = scaleService ?? throw new ArgumentNullException(nameof(scaleService));
            _listener.SubscribeWeak(scaleService.ScaleChanged, OnScaleServiceScaleChanged);
        }

        public abstract string AutomationName { get; }

        protected bool IsDisposed => _isDisposed;

        protected IScaleService ScaleService { get; }

        public void Dispose()
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            _listener.Unsubscribe<IScaleService, EventArgs>(ScaleService.ScaleChanged, OnScaleServiceScaleChanged);
            OnDisposed();
        }

        /// <summary>
        /// Adds the lines that the drawing snaps to; none by default.
        /// </summary>
        protected virtual void FillGuidelines(GuidelineSet guidelines, Rect bounds)
        {
        }

        protected override AutomationPeer OnCreateAutomationPeer() => AutomationHostPeer.From(this);

        protected virtual void OnDisposed()
        {
        }

        protected sealed override void OnRender(DrawingContext drawingContext)
        {
            var bounds = new Rect(RenderSize);
            var guidelines = new GuidelineSet();
            FillGuidelines(guidelines, bounds);
            drawingContext.PushGuidelineSet(guidelines);
            OnRender(drawingContext, bounds);
            drawingContext.Pop();
        }

        protected abstract void OnRender(DrawingContext drawingContext, Rect bounds);

        /// <summary>
        /// Redraws, since line widths and handle sizes follow the scale.
        /// </summary>
        protected virtual void OnScaleChanged()
        {
            InvalidateVisual();
        }

        private void OnScaleServiceScaleChanged(IScaleService sender, EventArgs args)
        {
            OnScaleChanged();
        }
    }
}
