/*
 * Wraps a slide object for interaction by choosing a geometry builder that fits its kind and
 * keeping a frozen WPF geometry built from its bounds, flip, selection state and transform scale.
 * Move, resize and flip events rebuild with the current builder and raise BoundsChanged.
 * Shape-definition, line and rotation events pick a new builder first, because thickness and
 * rotation are fixed when a builder is made. Selection and scale changes rebuild without raising
 * any event. Failures are logged and leave the geometry null rather than throwing to the caller.
 */
using System;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.Lines;
using Dratanor.Logging;
using System.Windows;
using X=System.Windows.Media;
using Dratanor.Library;
using Dratanor.Library.Extensions;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    internal sealed class NativeShapeSlideObject : ISlideObject
    {
        /// <summary>
        /// Divides the handle sizes in TryCreateGeometryPackage; it starts at 1 and
        /// SetTransformScale keeps it above zero.
        /// </summary>
        private double _transformScale = 1.0d;
        /// <summary>
        /// Builder picked by ResolveGeometry; null when resolving failed, which makes MakeGeometry
        /// return null.
        /// </summary>
        private IGeometry _geometry;
        private EventListener _listener;
        private EventSource<ISlideObject, EventArgs> _boundsChanged;
        private EventSource<ISlideObject, EventArgs> _zOrderChanged;
        private ObjectSelectionState _selectionState;
        /// <summary>
        /// Cached copy of the object's z-order, refreshed only by ShapeOnZOrderChanged, so reading
        /// ZOrder does not query the object.
        /// </summary>
        private int _zOrder;

        public NativeShapeSlideObject(IObject @object)
        {
            Shape = @object;
            // Kind-specific events that need a new builder are hooked first, then the events
            // shared by all objects, and the geometry is built last so Geometry holds a value as
            // soon as construction ends.
            Subscribe(Shape);
            _zOrder = Shape.ZOrderPosition;

            // Move, resize and flip keep the current builder and only rebuild, while z-order
            // changes just update the cached position.
            _listener.SubscribeWeak<IFeatureBounds, DataEventArgs<IFeatureBounds>>(Shape.Moved, ShapeOnMoved);
            _listener.SubscribeWeak<IFeatureBounds, DataEventArgs<IFeatureBounds>>(Shape.SizeChanged, ShapeOnSizeChanged);
            _listener.SubscribeWeak<IFeatureZOrder, DataEventArgs<IFeatureZOrder>>(Shape.ShapeZOrderChanged, ShapeOnZOrderChanged);
            _listener.SubscribeWeak<IFeatureFlip, DataEventArgs<IFeatureFlip>>(Shape.FlipChanged, ShapeOnFlipChanged);

            ResolveAndGenerate();
        }

        public Rect BoundingBox
        {
            get
            {
                // Reading the object's bounds can throw; the error is logged and an empty rect at
                // the origin is returned instead.
                try
                {
                    return new Rect(
                        Shape.Left,
                        Shape.Top,
                        Shape.Width,
                        Shape.Height);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    return new Rect(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Cached result; null when the object is hidden, the geometry is empty, building failed,
        /// or a refresh ran after MarkAsDeleted.
        /// </summary>
        public X.Geometry Geometry => _lastResult;

        public int Id => Shape.Id;

        public bool IsDeleted { get; private set; }

        public ObjectSelectionState SelectionState
        {
            get => _selectionState;
            // Rebuilds only on a real change and raises no BoundsChanged, since selection does not
            // move the object.
            internal set
            {
                if (_selectionState == value)
                {
                    return;
                }

                _selectionState = value;
                RefreshGeometry();
            }
        }

        public IObject Shape { get; }

        public X.Matrix Transform
        {
            get
            {
                // Objects without a rotation feature count as unrotated.
                var rotation = 0.0f;
                if (Shape is IFeatureRotation iFeatureRotation)
                {
                    rotation = iFeatureRotation.Rotation;
                }

                var flipX = Shape?.HorizontalFlip ?? false;
                var flipY = Shape?.VerticalFlip ?? false;

                // A rotation within about 0.00022 degrees of zero counts as none, so an unrotated,
                // unflipped object gets Identity and skips the matrix work.
                if (rotation.IsCloseTo(0, 0.0002220446f) && !flipX && !flipY)
                {
                    return X.Matrix.Identity;
                }

                // Rotation and flip both pivot on the object's centre; for Left 10, Top 20, Width
                // 100, Height 50 the pivot is (60, 45).
                var centerX = Shape.Left + (Shape.Width / 2.0f);
                var centerY = Shape.Top + (Shape.Height / 2.0f);

                var outputTransform = new X.Matrix();
                // RotateAt and then ScaleAt append to the matrix, so a point is rotated first and
                // then mirrored, each about the same centre.
                outputTransform.RotateAt(rotation, centerX, centerY);

                if (flipX || flipY)
                {
                    var scaleX = flipX ? -1 : 1;
                    var scaleY = flipY ? -1 : 1;
                    outputTransform.ScaleAt(scaleX, scaleY, centerX, centerY);
                }

                return outputTransform;
            }
        }

        public int ZOrder => _zOrder;

        public IEvent<ISlideObject, EventArgs> BoundsChanged => _boundsChanged.Get();

        public IEvent<ISlideObject, EventArgs> ZOrderChanged => _zOrderChanged.Get();

        private X.Geometry _lastResult;

        public bool IsMovable()
        {
            // A line attached by its connector is not movable; a disposed line also reports false,
            // without logging. Every object that is not a line returns true.
            if (Shape is ILine iLine)
            {
                try
                {
                    return !iLine.ConnectorFormat.IsConnected;
                }
                catch (ObjectDisposedException)
                {
                    return false;
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    return false;
                }
            }

            return true;
        }

        public void MarkAsDeleted() => IsDeleted = true;

        internal void SetTransformScale(double scale)
        {
            // Zero, negative or near-zero scales are rejected because the scale is a divisor for
            // the handle sizes.
            if (scale.IsLessThanOrCloseTo(0.0d))
            {
                throw new ArgumentException(@"Transform scale must be greater than 0", nameof(scale));
            }
            // An exact comparison; only a different value triggers a rebuild, which raises no
            // event.
            if (_transformScale != scale)
            {
                _transformScale = scale;
                RefreshGeometry();
            }
        }

        /// <summary>
        /// Event-driven rebuild: it replaces the cached geometry and then tells listeners that the
        /// bounds changed.
        /// </summary>
        private void GenerateGeometry()
        {
            _lastResult = MakeGeometry();
            OnBoundsChanged();
        }

        private X.Geometry MakeGeometry()
        {
            if (_geometry == null)
            {
                return null;
            }

            try
            {
                // A hidden object yields no package and so no geometry.
                if (!TryCreateGeometryPackage(out GeometryPackage geometryPackage))
                {
                    return null;
                }

                var iResult = _geometry.MakeGeometry(geometryPackage);

                // Empty results become null, so callers only see null or a geometry with content.
                if (iResult.IsEmpty())
                {
                    return null;
                }

                // Freezing makes the geometry immutable, which lets WPF share it across threads
                // and skip change tracking.
                iResult.Freeze();
                return iResult;
            }
            catch (Dratanor.Office.Exceptions.InvalidObjectException)
            {
                // Expected exception
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        private void OnBoundsChanged() => _boundsChanged.Raise(this, EventArgs.Empty);

        /// <summary>
        /// Quiet rebuild used for selection and scale; deleted objects drop their cached geometry
        /// instead of rebuilding.
        /// </summary>
        private void RefreshGeometry()
        {
            if (IsDeleted)
            {
                _lastResult = null;
                return;
            }
            _lastResult = MakeGeometry();
        }

        private void ResolveAndGenerate()
        {
            ResolveGeometry();
            GenerateGeometry();
        }

        /// <summary>
        /// The first matching case wins, so an object that implements several interfaces gets the
        /// builder of the earliest case. A missing line thickness counts as 0. Kinds not listed get
        /// ObjectGeometry.
        /// </summary>
        private IGeometry ResolveGeometry(IObject @object)
        {
            try
            {
                switch (@object)
                {
                    case IShape iShape:
                    {
                        return new AutoShapeGeometry(iShape.ShapeDefinition, iShape.LineFormat.Thickness ?? 0, iShape.Rotation);
                    }
                    case ITextBox iTextBox:
                    {
                        var geometry = new AutoShapeGeometry(iTextBox.ShapeDefinition, iTextBox.LineFormat.Thickness ?? 0, iTextBox.Rotation);
                        return new TextBoxGeometry(iTextBox, geometry);
                    }
                    case ILine iLine:
                    {
                        return ResolveLineGeometry(iLine);
                    }
                    case IPlaceholder iPlaceholder:
                    {
                        // A placeholder resolves its contained object recursively and wraps that
                        // builder; if the inner resolve fails, the placeholder has no builder
                        // either.
                        var primitive = ResolveGeometry(iPlaceholder.ContainedObject);

                        if (primitive == null)
                        {
                            return null;
                        }

                        return new PlaceholderGeometry(primitive);
                    }
                    case IPicture iPicture:
                    {
                        return new PictureGeometry(iPicture.LineFormat.Thickness ?? 0, iPicture.Rotation);
                    }
                    default:
                    {
                        return new ObjectGeometry();
                    }
                }
            }
            catch (Dratanor.Office.Exceptions.InvalidObjectException)
            {
                // Expected exception
                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
                return null;
            }
        }

        private void ResolveGeometry() => _geometry = ResolveGeometry(Shape);

        /// <summary>
        /// Chooses the line builder from the line's current definition: straight line, straight
        /// elbow connector or curved elbow connector.
        /// </summary>
        private IGeometry ResolveLineGeometry(ILine line)
        {
            var lineDefinition = line.LineDefinition;
            switch (lineDefinition)
            {
                case Dratanor.PowerPoint.Augmentation.Shapes.Lines.Line iLine:
                {
                    return new LineGeometry(line, iLine);
                }
                case StraightElbowConnector iStraightElbowConnector:
                {
                    return new StraightElbowConnectorGeometry(line, iStraightElbowConnector);
                }
                case CurvedElbowConnector iCurvedElbowConnector:
                {
                    return new CurvedElbowConnectorGeometry(line, iCurvedElbowConnector);
                }
                default:
                {
                    throw new NotSupportedException("Unknown ILineDefinition");
                }
            }
        }

        private void ShapeOnFlipChanged(
            IFeatureFlip sender,
            DataEventArgs<IFeatureFlip> args)
        {
            GenerateGeometry();
        }

        private void ShapeOnMoved(
            IFeatureBounds sender,
            DataEventArgs<IFeatureBounds> args)
        {
            GenerateGeometry();
        }

        private void ShapeOnSizeChanged(
            IFeatureBounds sender,
            DataEventArgs<IFeatureBounds> args)
        {
            GenerateGeometry();
        }

        private void ShapeOnZOrderChanged(
            IFeatureZOrder sender,
            DataEventArgs<IFeatureZOrder> args)
        {
            // The new position is read back from the object rather than taken from the event
            // arguments.
            _zOrder = Shape.ZOrderPosition;
            _zOrderChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// These events pick a new builder, not just rebuild, since thickness, rotation and
        /// definitions are captured when the builder is created. A placeholder recurses, so changes
        /// to its contained object also rebuild the placeholder's geometry.
        /// </summary>
        private void Subscribe(IObject shape)
        {
            if (shape is IShape iShape)
            {
                _listener.SubscribeWeak<IFeatureShapeDefinition, EventArgs>(iShape.ShapeDefinitionChanged, (_, __) => ResolveAndGenerate());
            }

            if (shape is ITextBox iTextBox)
            {
                _listener.SubscribeWeak<IFeatureShapeDefinition, EventArgs>(iTextBox.ShapeDefinitionChanged, (_, __) => ResolveAndGenerate());
            }

            if (shape is ILine iLine)
            {
                _listener.SubscribeWeak<ILine, EventArgs>(iLine.LineDefinitionChanged, (_, __) => ResolveAndGenerate());
                _listener.SubscribeWeak<ILineFormat, EventArgs>(iLine.LineFormat.Changed, (_, __) => ResolveAndGenerate());
            }

            if (shape is IPlaceholder iPlaceholder)
            {
                Subscribe(iPlaceholder.ContainedObject);
            }

            if (shape is IFeatureRotation iFeatureRotation)
            {
                _listener.SubscribeWeak<IFeatureRotation, DataEventArgs<IFeatureRotation>>(iFeatureRotation.RotationChanged, (_, __) => ResolveAndGenerate());
            }

            if (shape is IFeatureLine iFeatureLine)
            {
                _listener.SubscribeWeak<ILineFormat, EventArgs>(iFeatureLine.LineFormat.Changed, (_, __) => ResolveAndGenerate());
            }
        }

        /// <summary>
        /// Gathers everything a builder needs from the object's current state; returns false when
        /// the object is not visible.
        /// </summary>
        private bool TryCreateGeometryPackage(out GeometryPackage package)
        {
            package = default;

            if (Shape.Visible == false)
            {
                return false;
            }

            // Handle sizes are divided by the transform scale so they keep a constant size on
            // screen: at scale 2 the circle radius is 3.75 and the rectangle is 16.25 by 4.75; at
            // scale 0.5 they are 15 and 65 by 19.
            var resizeHandleCircleRadius = 7.5 / _transformScale;
            var roundedRectangleHeight = 32.5 / _transformScale;
            var roundedRectangleWidth = 9.5 / _transformScale;

            var bounds = new Rect(
                Shape.Left,
                Shape.Top,
                Shape.Width,
                Shape.Height);

            var flipX = Shape.HorizontalFlip;
            var flipY = Shape.VerticalFlip;

            package = new GeometryPackage(
                bounds,
                _selectionState,
                flipX,
                flipY,
                _transformScale,
                resizeHandleCircleRadius,
                roundedRectangleHeight,
                roundedRectangleWidth);

            return true;
        }
    }

}
