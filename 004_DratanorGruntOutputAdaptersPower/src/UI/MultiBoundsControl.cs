using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Commands;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Oak.Core.Behavior;
using Rectangle = Dratanor.Library.Geometry.Rectangle;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// Lies over the objects of a selection of more than one while the slide tools' smart selection
    /// is active: each selected object is outlined (the reference object thicker) and takes the
    /// presses on it, which <see cref="MultiBoundsSelectionHandler"/> handles. A drag moves the
    /// whole selection; the drop sets the moved bounds through the window's command container.
    /// </summary>
    internal sealed class MultiBoundsControl : FrameworkElement
    {
        private static readonly Brush s_outline = new SolidColorBrush(Color.FromRgb(0, 120, 215));

        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly ISlideInterfaceModel _slideInterfaceModel;
        private BoundsModel _bounds = new BoundsModel(ImmutableArray<Oak.UI.Controls.IBoundsRepresentation>.Empty, default);
        private Point? _dragStart;
        private Vector _offset;

        public MultiBoundsControl(ISlideInterfaceModel slideInterfaceModel, IStatefulCommandHandlerContainer commands)
        {
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Follows the selection of the slide interface model.
        /// </summary>
        public void Update()
        {
            var multiple = _slideInterfaceModel.Selections.State == SelectionState.Multiple && _slideInterfaceModel.IsSmartSelectionActive();
            _bounds = multiple ? _slideInterfaceModel.GetBoundsModel() : new BoundsModel(ImmutableArray<Oak.UI.Controls.IBoundsRepresentation>.Empty, default);
            Visibility = multiple ? Visibility.Visible : Visibility.Collapsed;
            InvalidateVisual();
        }

        /// <summary>
        /// The selection follows the pointer from where the drag started until the button is
        /// released.
        /// </summary>
        public void StartDragMove(MouseEventArgs e)
        {
            _dragStart = e.GetPosition(this);
            _offset = default;
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_dragStart.HasValue)
                return;

            _offset = e.GetPosition(this) - _dragStart.Value;
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!_dragStart.HasValue)
                return;

            _dragStart = null;
            ReleaseMouseCapture();
            if (_offset.Length == 0)
                return;

            var moved = _bounds.Selection
                .Select(x => x.WithBounds(new Rectangle(x.RenderBounds.Left + _offset.X, x.RenderBounds.Top + _offset.Y, x.RenderBounds.Width, x.RenderBounds.Height)))
                .ToImmutableArray();
            _offset = default;
            _commands.Bake(new SetBoundsCommand(moved)).Execute();
        }

        /// <summary>
        /// The outlines are filled with a transparent brush, so that the presses on the selected
        /// objects land here and those beside them pass on.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            var reference = _bounds.ReferenceObject.GetValueOrDefault();
            foreach (var bounds in _bounds.Selection)
            {
                var rect = new Rect(bounds.RenderBounds.Left + _offset.X, bounds.RenderBounds.Top + _offset.Y, bounds.RenderBounds.Width, bounds.RenderBounds.Height);
                var isReference = reference != null && reference.RenderBounds.Equals(bounds.RenderBounds);
                drawingContext.DrawRectangle(Brushes.Transparent, new Pen(s_outline, isReference ? 2 : 1), rect);
            }
        }
    }
}
