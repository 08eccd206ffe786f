/*
 * Base for every shape wrapper. The public properties always read and write the host shape
 * directly. Separately, a snapshot of bounds, flip and z-order is taken at construction and is
 * touched only by the synchronize methods. Synchronize handles bounds first, then flip and
 * z-order, and finally the subclass's own values, returning only whether bounds changed.
 * CreateObject chooses the wrapper subclass from a shape type and builds it with the same tags
 * synchronizer.
 */
using System;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation.Shapes;
using Dratanor.PowerPoint.Augmentation.Synchronization;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// What every shape wrapper shares: its id, name, tags, bounds, flip and stacking order, read
    /// from the host shape. Synchronizing compares them with the last values read and raises the
    /// change events for those that moved.
    /// </summary>
    public abstract class ObjectBase : IObject
    {
        /// <summary>
        /// The tags handler is built on first access and is given a delegate that reads
        /// CoreShape.Tags, rather than the tags collection itself.
        /// </summary>
        private readonly Lazy<TagsHandler> _tags;
        private EventSource<IFeatureFlip, DataEventArgs<IFeatureFlip>> _flipChanged;
        private EventSource<IFeatureBounds, DataEventArgs<IFeatureBounds>> _moved;
        private EventSource<IFeatureBounds, DataEventArgs<IFeatureBounds>> _sizeChanged;
        private EventSource<IFeatureZOrder, DataEventArgs<IFeatureZOrder>> _zOrderChanged;
        /// <summary>
        /// These fields are the last values read by synchronization. The property getters never use
        /// them; they always read the host shape live.
        /// </summary>
        private (float Left, float Top) _position;
        private (float Width, float Height) _size;
        private (bool Horizontal, bool Vertical) _flip;
        private int _zOrderPosition;

        internal ObjectBase(PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer)
        {
            CoreShape = coreShape ?? throw new ArgumentNullException(nameof(coreShape));
            _tags = new Lazy<TagsHandler>(() => new TagsHandler(() => CoreShape.Tags, tagsSynchronizer));
            // The snapshot starts from the shape as it is now, so the first Synchronize raises
            // nothing unless the shape changed after wrapping.
            _position = (coreShape.Left, coreShape.Top);
            _size = (coreShape.Width, coreShape.Height);
            _flip = (coreShape.HorizontalFlip, coreShape.VerticalFlip);
            _zOrderPosition = coreShape.ZOrderPosition;
        }

        public PowerPoint.IShape CoreShape { get; }

        public int Id => CoreShape.Id;

        public string Name
        {
            get => CoreShape.Name;
            set => CoreShape.Name = value;
        }

        /// <summary>
        /// Reading Tags forces the lazy handler to be built.
        /// </summary>
        public ITags Tags => _tags.Value;

        public bool Visible
        {
            get => CoreShape.Visible;
            set => CoreShape.Visible = value;
        }

        public bool LockAspectRatio => CoreShape.LockAspectRatio;

        public float Left
        {
            get => CoreShape.Left;
            set => CoreShape.Left = value;
        }

        public float Top
        {
            get => CoreShape.Top;
            set => CoreShape.Top = value;
        }

        public float Width
        {
            get => CoreShape.Width;
            set => CoreShape.Width = value;
        }

        public float Height
        {
            get => CoreShape.Height;
            set => CoreShape.Height = value;
        }

        public bool HorizontalFlip => CoreShape.HorizontalFlip;

        public bool VerticalFlip => CoreShape.VerticalFlip;

        /// <summary>
        /// Setting the position moves the shape one step at a time towards it.
        /// </summary>
        public int ZOrderPosition
        {
            get => CoreShape.ZOrderPosition;
            set
            {
                const Microsoft.Office.Core.MsoZOrderCmd bringForward = (Microsoft.Office.Core.MsoZOrderCmd)2;
                const Microsoft.Office.Core.MsoZOrderCmd sendBackward = (Microsoft.Office.Core.MsoZOrderCmd)3;
                // Each pass moves the shape one place, and the loop stops when the target is
                // reached or a step leaves the position unchanged. Example: going from 3 to 5
                // takes two bringForward steps, reading 4 and then 5. Asking for a position the
                // shape cannot reach stops as soon as a step reads back the position it started
                // from.
                for (var position = CoreShape.ZOrderPosition; position != value; )
                {
                    CoreShape.ZOrder(position < value ? bringForward : sendBackward);
                    var moved = CoreShape.ZOrderPosition;
                    // Without this check, a target outside the stacking range would make the loop
                    // run forever.
                    if (moved == position)
                        break;
                    position = moved;
                }
            }
        }

        public IEvent<IFeatureFlip, DataEventArgs<IFeatureFlip>> FlipChanged => _flipChanged.Get();

        public IEvent<IFeatureBounds, DataEventArgs<IFeatureBounds>> Moved => _moved.Get();

        public IEvent<IFeatureBounds, DataEventArgs<IFeatureBounds>> SizeChanged => _sizeChanged.Get();

        public IEvent<IFeatureZOrder, DataEventArgs<IFeatureZOrder>> ShapeZOrderChanged => _zOrderChanged.Get();

        [Obsolete("Use IObjectCollection.Remove instead")]
        public void Delete() => CoreShape.Delete();

        /// <summary>
        /// Public entry to the same full synchronization; the result is discarded.
        /// </summary>
        public void ForceSynchronize() => Synchronize();

        /// <summary>
        /// Reads every common value and raises the events for those that changed; the result tells
        /// whether the shape moved or was resized.
        /// </summary>
        internal SynchronizationResult Synchronize()
        {
            // Bounds are handled first, so Moved and SizeChanged fire before FlipChanged and
            // ShapeZOrderChanged.
            var result = SynchronizeBounds();
            var flip = (CoreShape.HorizontalFlip, CoreShape.VerticalFlip);
            var zOrderPosition = CoreShape.ZOrderPosition;

            // Tuples compare field by field, so a change on either axis counts as one flip change.
            var flipped = flip != _flip;
            var restacked = zOrderPosition != _zOrderPosition;
            // The snapshot is updated before any event is raised, so a handler that synchronizes
            // again sees no change and raises nothing.
            _flip = flip;
            _zOrderPosition = zOrderPosition;

            if (flipped)
                _flipChanged.Raise(this, new DataEventArgs<IFeatureFlip>(this));
            if (restacked)
                _zOrderChanged.Raise(this, new DataEventArgs<IFeatureZOrder>(this));

            // Runs after the common events, and nothing it does changes the returned result.
            SynchronizeOverride();
            return result;
        }

        /// <summary>
        /// Reads only the position and size, raising Moved and SizeChanged for what changed.
        /// </summary>
        internal SynchronizationResult SynchronizeBounds()
        {
            var position = (CoreShape.Left, CoreShape.Top);
            var size = (CoreShape.Width, CoreShape.Height);

            // Floats are compared exactly, so any shift in Left or Top, however small, counts as a
            // move.
            var moved = position != _position;
            var resized = size != _size;
            _position = position;
            _size = size;

            if (moved)
                _moved.Raise(this, new DataEventArgs<IFeatureBounds>(this));
            if (resized)
                _sizeChanged.Raise(this, new DataEventArgs<IFeatureBounds>(this));

            // Flip and z-order changes never appear in the result; only bounds changes do.
            return moved || resized ? SynchronizationResult.Bounds : SynchronizationResult.None;
        }

        /// <summary>
        /// Writes straight to the host shape. The snapshot and the change events only catch up at
        /// the next synchronization.
        /// </summary>
        public void SetPosition(float left, float top)
        {
            CoreShape.Left = left;
            CoreShape.Top = top;
        }

        public void SetSize(float width, float height)
        {
            CoreShape.Width = width;
            CoreShape.Height = height;
        }

        /// <summary>
        /// Reads back what the subclass keeps of its own, after the common values.
        /// </summary>
        protected virtual void SynchronizeOverride()
        {
        }

        /// <summary>
        /// Wraps a host shape in the wrapper for its kind; kinds the add-in does not model get an
        /// UnknownShape.
        /// </summary>
        internal static IObject CreateObject(PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer) =>
            CreateObject(coreShape, coreShape.Type, tagsSynchronizer);

        /// <summary>
        /// Wraps a host shape as the kind given; a placeholder passes the kind of what it holds.
        /// </summary>
        internal static IObject CreateObject(PowerPoint.IShape coreShape, ShapeType shapeType, ITagsSynchronizer tagsSynchronizer)
        {
            // AutoShape and TextBox look up a shape definition from AutoShapeType, and Line looks
            // one up from the connector type. Every other listed kind needs only the host shape.
            switch (shapeType)
            {
                case ShapeType.AutoShape:
                    return new Shapes.Shape(AutoShapes.GetShapeDefinition(coreShape.AutoShapeType), coreShape, tagsSynchronizer);
                case ShapeType.TextBox:
                    return new TextBox(AutoShapes.GetShapeDefinition(coreShape.AutoShapeType), coreShape, tagsSynchronizer);
                case ShapeType.Line:
                    return new Shapes.Line(Lines.GetLineDefinition(coreShape.ConnectorFormat.Type), coreShape, tagsSynchronizer);
                case ShapeType.Picture:
                case ShapeType.LinkedPicture:
                    // Linked and embedded pictures share one wrapper, as do linked and embedded
                    // graphics.
                    return new Picture(coreShape, tagsSynchronizer);
                case ShapeType.Placeholder:
                    return new Placeholder(coreShape, tagsSynchronizer);
                case ShapeType.Chart:
                    return new Shapes.Chart(coreShape, tagsSynchronizer);
                case ShapeType.Table:
                    return new Table(coreShape, tagsSynchronizer);
                case ShapeType.Graphic:
                case ShapeType.LinkedGraphic:
                    return new Graphic(coreShape, tagsSynchronizer);
                default:
                    return new UnknownShape(coreShape, tagsSynchronizer);
            }
        }
    }
}
