using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dratanor.Events;
using Dratanor.ManagedWin32;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Scaling;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The overlay's layer over the slide: a grid laid over the slide's area in the document
    /// window, in slide points, that follows the window's scrolling and zoom, and the task pane.
    /// </summary>
    public sealed class SlideOverlayDecorator : Grid, IDisposable
    {
        private readonly Grid _slideArea = new Grid { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
        private readonly ScaleService _scaleService;
        private IDocumentWindow _documentWindow;
        private EventListener _listener;

        public SlideOverlayDecorator(IPageBoundsRoundingLayout pageBoundsRoundingLayout)
        {
            _scaleService = new ScaleService(pageBoundsRoundingLayout);
            TaskPane = new TaskPaneHost();
            Children.Add(_slideArea);
            Children.Add(TaskPane);
        }

        public IScaleService ScaleService => _scaleService;

        public UIElement SlideInterface
        {
            set
            {
                _slideArea.Children.Clear();
                _slideArea.Children.Add(value);
            }
        }

        public TaskPaneHost TaskPane { get; }

        public void Dispose()
        {
            if (_documentWindow != null)
                _listener.Unsubscribe<IDocumentWindow, EventArgs>(_documentWindow.TransformChanged, OnTransformChanged);
            _slideArea.Children.Clear();
        }

        public Grid GetSlideAreaGrid() => _slideArea;

        /// <summary>
        /// The keys that reach the overlay go on to the key handler through the document window,
        /// which keeps the keyboard.
        /// </summary>
        public void Initialize(IDocumentWindow documentWindow, IKeyHandler keyHandler)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _listener.SubscribeWeak<IDocumentWindow, EventArgs>(_documentWindow.TransformChanged, OnTransformChanged);
            UpdateSlideArea();
        }

        private void OnTransformChanged(IDocumentWindow sender, EventArgs args) => UpdateSlideArea();

        /// <summary>
        /// The overlay covers the workspace window, so the slide's origin is taken relative to it;
        /// one slide point takes as many device units as the window's zoom gives.
        /// </summary>
        private void UpdateSlideArea()
        {
            var transform = _documentWindow.Transform;
            var workspace = Win32.GetWindowBounds(_documentWindow.WorkspaceHandle);
            var pageSetup = _documentWindow.Presentation.PageSetup;

            _scaleService.SetScale(transform.Scale);
            _slideArea.Margin = new Thickness(transform.OriginX - workspace.Left, transform.OriginY - workspace.Top, 0, 0);
            _slideArea.Width = pageSetup.SlideWidth;
            _slideArea.Height = pageSetup.SlideHeight;
            _slideArea.LayoutTransform = new ScaleTransform(_scaleService.Scale, _scaleService.Scale);
        }
    }
}
