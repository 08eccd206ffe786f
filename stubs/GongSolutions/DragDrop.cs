// Stand-in for the GongSolutions.Wpf.DragDrop library (see DragDrop.Interfaces.cs).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GongSolutions.Wpf.DragDrop.Utilities;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// The adorners a drop target can ask for while an item is dragged over it.
    /// </summary>
    public static class DropTargetAdorners
    {
        /// <summary>
        /// A line at the gap the item would be inserted into.
        /// </summary>
        public static Type Insert => typeof(DropTargetInsertionAdorner);
    }

    /// <summary>
    /// Draws a line along the edge of the target item's container where the item would go.
    /// </summary>
    public sealed class DropTargetInsertionAdorner : Adorner
    {
        private readonly bool _after;

        public DropTargetInsertionAdorner(UIElement container, bool after)
            : base(container)
        {
            _after = after;
            IsHitTestVisible = false;
        }

        /// <summary>
        /// The line is always horizontal, across the container's top or bottom edge; the library's
        /// adorner also draws small triangles at the line's ends and draws a vertical line in a
        /// horizontally laid out list.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = AdornedElement.RenderSize;
            var y = _after ? size.Height : 0;
            drawingContext.DrawLine(new Pen(SystemColors.HighlightBrush, 2), new Point(0, y), new Point(size.Width, y));
        }
    }

    internal sealed class DragInfo : IDragInfo
    {
        public DragInfo(object sourceItem, Point positionInDraggedItem)
        {
            SourceItem = sourceItem;
            PositionInDraggedItem = positionInDraggedItem;
        }

        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }

        public Point PositionInDraggedItem { get; }

        public object SourceItem { get; }
    }

    internal sealed class DraggingInfo : IDraggingInfo
    {
        public DraggingInfo(object data, Point position)
        {
            Data = data;
            Position = position;
        }

        public object Data { get; }

        public Point Position { get; }
    }

    internal sealed class DropInfo : IDropInfo
    {
        public DropInfo(object data, object targetItem, int insertIndex)
        {
            Data = data;
            TargetItem = targetItem;
            InsertIndex = insertIndex;
        }

        public object Data { get; }

        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }

        public int InsertIndex { get; }

        public object TargetItem { get; }
    }

    /// <summary>
    /// Attached properties that make an items control a drag source or a drop target whose
    /// handler is a view model.
    /// </summary>
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
            "DragHandler", typeof(IDragSource), typeof(DragDrop));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        private static readonly DependencyProperty DragStartProperty = DependencyProperty.RegisterAttached(
            "DragStart", typeof(Point?), typeof(DragDrop));

        private static Adorner s_adorner;

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);

        public static IDragSource GetDragHandler(UIElement target) => (IDragSource)target.GetValue(DragHandlerProperty);

        public static void SetDragHandler(UIElement target, IDragSource value) => target.SetValue(DragHandlerProperty, value);

        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= OnDragSourceMouseDown;
            element.PreviewMouseMove -= OnDragSourceMouseMove;

            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnDragSourceMouseDown;
                element.PreviewMouseMove += OnDragSourceMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.PreviewDragOver -= OnDropTargetDragOver;
            element.PreviewDragLeave -= OnDropTargetDragLeave;
            element.PreviewDrop -= OnDropTargetDrop;

            if ((bool)e.NewValue)
            {
                element.PreviewDragOver += OnDropTargetDragOver;
                element.PreviewDragLeave += OnDropTargetDragLeave;
                element.PreviewDrop += OnDropTargetDrop;
            }
        }

        /// <summary>
        /// When no handler is found, this stub simply ignores the drag or drop, whereas the library
        /// falls back to its DefaultDragHandler or DefaultDropHandler.
        /// </summary>
        private static IDragSource DragHandlerOf(UIElement element) => GetDragHandler(element) ?? (element as FrameworkElement)?.DataContext as IDragSource;

        private static IDropTarget DropHandlerOf(UIElement element) => GetDropHandler(element) ?? (element as FrameworkElement)?.DataContext as IDropTarget;

        private static void OnDragSourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).SetValue(DragStartProperty, e.GetPosition((IInputElement)sender));
        }

        private static void OnDragSourceMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var start = (Point?)element.GetValue(DragStartProperty);

            if (start == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var delta = e.GetPosition(element) - start.Value;
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            element.SetValue(DragStartProperty, null);

            var handler = DragHandlerOf(element);
            var itemsControl = element as ItemsControl;
            var container = itemsControl?.GetItemContainerAt(start.Value);

            if (handler == null || container == null)
            {
                return;
            }

            var dragInfo = new DragInfo(
                itemsControl.ItemContainerGenerator.ItemFromContainer(container),
                element.TranslatePoint(start.Value, container));

            try
            {
                if (handler.CanStartDrag(dragInfo) == false)
                {
                    return;
                }

                handler.StartDrag(dragInfo);

                if (dragInfo.Data == null)
                {
                    return;
                }

                handler.Dragging(new DraggingInfo(dragInfo.Data, start.Value));

                var result = System.Windows.DragDrop.DoDragDrop(element, new DataObject(DataFormat, dragInfo.Data), dragInfo.Effects);

                if (result == DragDropEffects.None)
                {
                    handler.DragCancelled();
                }
            }
            catch (Exception exception) when (handler.TryCatchOccurredException(exception))
            {
            }
        }

        private static DropInfo CreateDropInfo(UIElement element, DragEventArgs e, out UIElement container, out bool after)
        {
            var data = e.Data.GetDataPresent(DataFormat) ? e.Data.GetData(DataFormat) : e.Data;
            var itemsControl = element as ItemsControl;
            var position = e.GetPosition(element);
            container = itemsControl?.GetItemContainerAt(position);
            after = false;

            if (container == null)
            {
                // Past the last item: the drop goes to the end.
                return new DropInfo(data, null, itemsControl?.Items.Count ?? 0);
            }

            var index = itemsControl.ItemContainerGenerator.IndexFromContainer(container);
            after = e.GetPosition(container).Y > container.RenderSize.Height / 2;

            return new DropInfo(data, itemsControl.ItemContainerGenerator.ItemFromContainer(container), after ? index + 1 : index);
        }

        private static void OnDropTargetDragOver(object sender, DragEventArgs e)
        {
            var element = (UIElement)sender;
            var handler = DropHandlerOf(element);

            if (handler == null)
            {
                return;
            }

            var dropInfo = CreateDropInfo(element, e, out var container, out var after);
            handler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;

            RemoveAdorner();
            if (dropInfo.DropTargetAdorner == typeof(DropTargetInsertionAdorner) && container != null)
            {
                s_adorner = new DropTargetInsertionAdorner(container, after);
                AdornerLayer.GetAdornerLayer(container)?.Add(s_adorner);
            }
        }

        private static void OnDropTargetDragLeave(object sender, DragEventArgs e)
        {
            RemoveAdorner();
        }

        private static void OnDropTargetDrop(object sender, DragEventArgs e)
        {
            RemoveAdorner();

            var element = (UIElement)sender;
            var handler = DropHandlerOf(element);

            if (handler == null)
            {
                return;
            }

            var dropInfo = CreateDropInfo(element, e, out _, out _);
            handler.DragOver(dropInfo);

            if (dropInfo.Effects != DragDropEffects.None)
            {
                handler.Drop(dropInfo);
                e.Effects = dropInfo.Effects;
            }

            e.Handled = true;
        }

        private static void RemoveAdorner()
        {
            if (s_adorner != null)
            {
                AdornerLayer.GetAdornerLayer(s_adorner.AdornedElement)?.Remove(s_adorner);
                s_adorner = null;
            }
        }
    }
}
