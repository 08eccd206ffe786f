using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Gizmos;
using Dratanor.Oak.UI.Icons;
using Dratanor.Oak.UI.Scaling;
using Dratanor.Oak.UI.Services;
using Dratanor.PowerPoint.Augmentation;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;
using Size = System.Windows.Size;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// The interactive layer over the slide, in slide points: moving a page object to another
    /// place, picking where a new object goes, choosing the key shape the selection is aligned to,
    /// and the collision boxes of the page objects.
    /// </summary>
    public sealed class SlideInterfaceControl : Grid, IDisposable
    {
        private static readonly Brush s_keyShapeBorder = new SolidColorBrush(Color.FromRgb(0, 120, 215));

        private readonly Canvas _keyShapeLayer = new Canvas { Visibility = Visibility.Collapsed, Background = Brushes.Transparent };
        private readonly PickInsertionPositionControl _pickInsertionPositionControl;
        private readonly PageObjectPositionControl _positionControl;

        public SlideInterfaceControl(IProjectPipeline projectPipeline, ISelectionPipeline selectionPipeline, IUIHandler uiHandler,
            IDocumentWindow documentWindow, IResultInspector resultInspector, ISlideInterfaceModel slideInterfaceModel,
            IScaleService scaleService, IIconGeometryLibrary iconGeometryLibrary, IConfiguration configuration, IKeyHandler keyHandler,
            IVisualStateInfluencer visualStateInfluencer, IWindowsNativeService windowsNativeService, Grid slideAreaGrid,
            ICellToolboxProducer cellToolboxProducer, IMetricsTracker metricsTracker, ITopLevelExceptionHandler topLevelExceptionHandler,
            IPageObjectControlHandlerFactory pageObjectControlHandlerFactory, IStatefulCommandHandlerContainer commands,
            IPageObjectNotificationProvider notificationProvider, IHotkeyListener hotkeyListener, LicenseCapabilityService licenseCapabilityService,
            IPageBoundsRoundingLayout pageBoundsRoundingLayout, IMouseCaptureServiceFactory mouseCaptureServiceFactory, IMouseService mouseService,
            IScheduler scheduler)
        {
            CollisionBoxCanvas = new CollisionBoxCanvas(slideInterfaceModel);
            _positionControl = new PageObjectPositionControl(documentWindow, slideInterfaceModel, resultInspector, commands);
            _pickInsertionPositionControl = new PickInsertionPositionControl(slideInterfaceModel, resultInspector, documentWindow, scaleService);

            // Later children lie over earlier ones: the key shapes over everything while they are
            // offered.
            Children.Add(CollisionBoxCanvas);
            Children.Add(_positionControl);
            Children.Add(_pickInsertionPositionControl);
            Children.Add(_keyShapeLayer);

            _keyShapeLayer.MouseLeftButtonDown += (sender, e) => EndSelectKeyShape();
            _keyShapeLayer.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                    EndSelectKeyShape();
            };
        }

        public CollisionBoxCanvas CollisionBoxCanvas { get; }

        public void BeginPositionObject(PageObjectKey pageObjectKey)
        {
            _positionControl.StartMove(pageObjectKey);
        }

        /// <summary>
        /// Outlines every candidate; a click on one ends the choice with it, a click beside them
        /// or Escape ends it without one.
        /// </summary>
        public void BeginSelectKeyShape(IEnumerable<IPositionShape> candidatePositions, Action<IPositionShape> action)
        {
            _keyShapeLayer.Children.Clear();
            foreach (var candidate in candidatePositions)
            {
                var outline = new Border
                {
                    Width = candidate.Width,
                    Height = candidate.Height,
                    Background = Brushes.Transparent,
                    BorderBrush = s_keyShapeBorder,
                    BorderThickness = new Thickness(candidate.IsSelected ? 2 : 1),
                    Cursor = Cursors.Hand,
                };
                Canvas.SetLeft(outline, candidate.Left);
                Canvas.SetTop(outline, candidate.Top);
                outline.MouseLeftButtonDown += (sender, e) =>
                {
                    e.Handled = true;
                    EndSelectKeyShape();
                    action(candidate);
                };
                _keyShapeLayer.Children.Add(outline);
            }

            _keyShapeLayer.Visibility = Visibility.Visible;
            _keyShapeLayer.Focusable = true;
            _keyShapeLayer.Focus();
        }

        public void Dispose()
        {
            EndSelectKeyShape();
            CollisionBoxCanvas.Dispose();
            _positionControl.TryCancelMove();
            Children.Clear();
        }

        public void PickInsertionPosition(Action<Maybe<IPlaceholder>, IPositionDefinition> callback, Size defaultSize)
        {
            _pickInsertionPositionControl.Start(callback, defaultSize);
        }

        private void EndSelectKeyShape()
        {
            _keyShapeLayer.Visibility = Visibility.Collapsed;
            _keyShapeLayer.Children.Clear();
        }
    }
}
