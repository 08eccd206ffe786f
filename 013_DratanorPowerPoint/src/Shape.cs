/*
 * Wraps one PowerPoint interop shape behind IShape, forwarding each property and method to the COM
 * object and translating its failures. Scalar members such as size, position, flags, style and
 * name read or write the COM shape directly and pass any exception through WrapException.
 * Formatting, chart, tag, adjustment and text sub-objects are reached through
 * LazyDisposableComObject holders built in the constructor. A sub-object getter that meets
 * InvalidObjectException disposes the whole wrapper before rethrowing. Dispose checks the
 * dispatcher, uses an interlocked flag so that repeat calls stop early, releases the COM shape and
 * then disposes every holder.
 */
using Dratanor.Foundation;
using System;
using Microsoft.Office.Core;
using OfficeShape = Microsoft.Office.Interop.PowerPoint.Shape;
using Microsoft.Office.Interop.PowerPoint;
using Dratanor.PowerPoint.Services;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.InteropServices;
using Dratanor.PowerPoint.Internals;

namespace Dratanor.PowerPoint
{
    internal sealed partial class Shape : IShape, IDisposable
    {
        /// <summary>
        /// Stores the collaborators and builds thirteen holders, one per sub-object. Each holder
        /// gets three things: a delegate that reads the sub-object from the COM shape, a delegate
        /// that wraps it in the matching wrapper sharing this shape's comRelease and
        /// dispatcherGuard, and the guard itself. None of these delegates is invoked in the
        /// constructor, so building a Shape reads no COM sub-object property. No argument is
        /// checked for null here.
        /// </summary>
        public Shape(OfficeShape com_shape, IShapeParent parent, IShapeCollectionInternal shapeCollection, IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            // Starts false; Dispose sets it, and every later Dispose call sees it already set.
            _isDisposed = new InterlockedBoolean(false);
            _parent = parent;
            _shapeCollection = shapeCollection;
            _com_shape = com_shape;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // The delegate reads _com_shape.Line only when the holder invokes it, not at
            // construction time.
            _line = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.LineFormat, LineFormat>(
                () => _com_shape.Line,
                _ => new LineFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _fill = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.FillFormat, FillFormat>(
                () => _com_shape.Fill,
                _ => new FillFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _chart = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Chart, Chart>(
                () => _com_shape.Chart,
                _ => new Chart(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            // Reads through the com_shape parameter rather than the field; the field is readonly
            // and assigned from this same parameter, so both refer to the same COM object.
            _textFrame2 = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.TextFrame2, TextFrame2>(
                () => com_shape.TextFrame2,
                _ => new TextFrame2(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _placeholderFormat = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.PlaceholderFormat, PlaceholderFormat>(
                () => _com_shape.PlaceholderFormat,
                _ => new PlaceholderFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _tagCollection = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Tags, TagCollection>(
                () => _com_shape.Tags,
                _ => new TagCollection(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _adjustments = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Adjustments, Adjustments>(
                () => _com_shape.Adjustments,
                _ => new Adjustments(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _connectorFormat = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ConnectorFormat, ConnectorFormat>(
                () => _com_shape.ConnectorFormat,
                _ => new ConnectorFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _shadow = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ShadowFormat, ShadowFormat>(
                () => _com_shape.Shadow,
                _ => new ShadowFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            // Reflection, Glow and SoftEdge use Office Core interop types with Dratanor.Office
            // wrappers, while the other holders use PowerPoint interop types with the wrappers in
            // this namespace.
            _reflection = new LazyDisposableComObject<Microsoft.Office.Core.ReflectionFormat, Dratanor.Office.ReflectionFormat>(
                () => _com_shape.Reflection,
                _ => new Dratanor.Office.ReflectionFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _threeD = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ThreeDFormat, ThreeDFormat>(
                () => _com_shape.ThreeD,
                _ => new ThreeDFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);

            _glow = new LazyDisposableComObject<Microsoft.Office.Core.GlowFormat, Dratanor.Office.GlowFormat>(
                () => _com_shape.Glow,
                _ => new Dratanor.Office.GlowFormat(_, _comRelease, dispatcherGuard),
                dispatcherGuard);

            _softEdge = new LazyDisposableComObject<Microsoft.Office.Core.SoftEdgeFormat, Dratanor.Office.SoftEdgeFormat>(
                () => _com_shape.SoftEdge,
                _ => new Dratanor.Office.SoftEdgeFormat(_, comRelease, dispatcherGuard),
                dispatcherGuard);
        }

        /// <summary>
        /// Only InvalidObjectException is caught. It disposes this whole shape, meaning the COM
        /// shape and all holders, and then the bare throw rethrows the same exception with its
        /// original stack. Any other exception from GetValue propagates unwrapped, unlike the
        /// scalar properties. If Dispose itself throws, for example from CheckDispatcher, that
        /// exception replaces the original.
        /// </summary>
        public IAdjustments Adjustments
        {
            get
            {
                try
                {
                    return _adjustments.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        // MsoAutoShapeType
        public AutoShapeType AutoShapeType
        {
            // Plain numeric enum cast: C# does not validate enum casts, so a COM value with no
            // matching AutoShapeType member comes back as its bare number rather than failing.
            get
            {
                try
                {
                    return (AutoShapeType)_com_shape.AutoShapeType;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            // Cast back to MsoAutoShapeType by number. An out-of-range value reaches PowerPoint
            // unchanged, and any rejection comes back through WrapException.
            set
            {
                try
                {
                    _com_shape.AutoShapeType = (MsoAutoShapeType)value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments; a failing Chart read leaves this
        /// shape disposed.
        /// </summary>
        public IChart Chart
        {
            get
            {
                try
                {
                    return _chart.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        public IConnectorFormat ConnectorFormat
        {
            get
            {
                try
                {
                    return _connectorFormat.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Only msoTrue maps to true. msoFalse and any other tri-state value, such as a mixed
        /// state, read as false.
        /// </summary>
        public bool Connector
        {
            get
            {
                try
                {
                    return _com_shape.Connector == MsoTriState.msoTrue;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        public IFillFormat FillFormat
        {
            get
            {
                try
                {
                    return _fill.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        public IGlowFormat Glow
        {
            get
            {
                try
                {
                    return _glow.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same tri-state rule as Connector: true only when PowerPoint reports msoTrue.
        /// </summary>
        public bool HasTextFrame
        {
            get
            {
                try
                {
                    return _com_shape.HasTextFrame == MsoTriState.msoTrue;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        // In points

        public float Height
        {
            // The value is in points and is forwarded unchanged. Zero, negative or huge values are
            // not checked here; if PowerPoint rejects one, its exception is wrapped.
            get
            {
                try
                {
                    return _com_shape.Height;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            set
            {
                try
                {
                    _com_shape.Height = value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Read-only here; anything other than msoTrue reads as false.
        /// </summary>
        public bool HorizontalFlip
        {
            get
            {
                try
                {
                    return _com_shape.HorizontalFlip == MsoTriState.msoTrue;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Returned as PowerPoint reports it, with no caching, so each read is a COM call.
        /// </summary>
        public int Id
        {
            get
            {
                try
                {
                    return _com_shape.Id;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        // In points

        public float Left
        {
            // Points from the slide's left edge, forwarded unchanged in both directions; see
            // IncrementLeft for relative moves.
            get
            {
                try
                {
                    return _com_shape.Left;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            set
            {
                try
                {
                    _com_shape.Left = value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public ILineFormat LineFormat
        {
            get
            {
                try
                {
                    return _line.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Read-only here; a non-msoTrue state reads as false.
        /// </summary>
        public bool LockAspectRatio
        {
            get
            {
                try
                {
                    return _com_shape.LockAspectRatio == MsoTriState.msoTrue;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// The string passes straight through both ways; how PowerPoint treats null, empty or
        /// duplicate names shows up only as a wrapped exception, if any.
        /// </summary>
        public string Name
        {
            get
            {
                try
                {
                    return _com_shape.Name;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            // Setting the name does not touch the holders, so sub-object wrappers already created
            // stay valid.
            set
            {
                try
                {
                    _com_shape.Name = value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public IPlaceholderFormat PlaceholderFormat
        {
            get
            {
                try
                {
                    return _placeholderFormat.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public IReflectionFormat Reflection
        {
            get
            {
                try
                {
                    return _reflection.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Degrees, forwarded unchanged; no normalisation into a 0–360 range happens in this
        /// wrapper.
        /// </summary>
        public float Rotation
        {
            get
            {
                try
                {
                    return _com_shape.Rotation;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            set
            {
                try
                {
                    _com_shape.Rotation = value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public IShadowFormat Shadow
        {
            get
            {
                try
                {
                    return _shadow.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Numeric enum cast in each direction, unchecked, like AutoShapeType.
        /// </summary>
        public ShapeStyleIndex ShapeStyle
        {
            get
            {
                try
                {
                    return (ShapeStyleIndex)_com_shape.ShapeStyle;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            set
            {
                try
                {
                    _com_shape.ShapeStyle = (MsoShapeStyleIndex)value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// See msoShapeType
        /// </summary>
        public ShapeType ShapeType
        {
            // Reads the same COM Type property as the Type member below, so the two always return
            // the same value.
            get
            {
                try
                {
                    return (ShapeType)_com_shape.Type;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public ISoftEdgeFormat SoftEdge
        {
            get
            {
                try
                {
                    return _softEdge.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public ITagCollection Tags
        {
            get
            {
                try
                {
                    return _tagCollection.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public ITextFrame2 TextFrame2
        {
            get
            {
                try
                {
                    return _textFrame2.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same dispose-then-rethrow handling as Adjustments.
        /// </summary>
        public IThreeDFormat ThreeD
        {
            get
            {
                try
                {
                    return _threeD.GetValue();
                }
                catch (Dratanor.Office.Exceptions.InvalidObjectException)
                {
                    Dispose();
                    throw;
                }
            }
        }


        /// <summary>
        /// Points from the slide's top edge, forwarded unchanged in both directions.
        /// </summary>
        public float Top
        {
            get
            {
                try
                {
                    return _com_shape.Top;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            set
            {
                try
                {
                    _com_shape.Top = value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        // Read-only, MsoShapeType
        public ShapeType Type
        {
            // Same cast of the same COM property as ShapeType.
            get
            {
                try
                {
                    return (ShapeType)_com_shape.Type;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        public bool VerticalFlip
        {
            get
            {
                try
                {
                    return _com_shape.VerticalFlip == MsoTriState.msoTrue;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// The getter follows the tri-state rule: only msoTrue is true.
        /// </summary>
        public bool Visible
        {
            get
            {
                try
                {
                    return _com_shape.Visible == MsoTriState.msoTrue;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            // Maps true to msoTrue and everything else to msoFalse, so this setter never writes a
            // mixed or other tri-state value.
            set
            {
                try
                {
                    _com_shape.Visible = value ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Points, forwarded unchanged like Height.
        /// </summary>
        public float Width
        {
            get
            {
                try
                {
                    return _com_shape.Width;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }

            set
            {
                try
                {
                    _com_shape.Width = value;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Read-only; changed through the ZOrder method.
        /// </summary>
        public int ZOrderPosition
        {
            get
            {
                try
                {
                    return _com_shape.ZOrderPosition;
                }
                catch (Exception e)
                {
                    throw e.WrapException();
                }
            }
        }

        /// <summary>
        /// Removes the shape from PowerPoint but does not call Dispose. The COM reference and any
        /// created sub-object wrappers stay held until Dispose runs.
        /// </summary>
        public void Delete()
        {
            try
            {
                _com_shape.Delete();
            }
            catch (Exception e)
            {
                throw e.WrapException();
            }
        }

        /// <summary>
        /// Releases the COM shape and disposes every holder once. It must run on the dispatcher
        /// that CheckDispatcher accepts.
        /// </summary>
        public void Dispose()
        {
            // Runs before the flag test, so even a repeated Dispose call goes through the
            // dispatcher check.
            _dispatcherGuard.CheckDispatcher();

            // When CompareExchangeTo(true) reports true, the method returns before any release; a
            // second Dispose call ends here.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            // The shape itself is released before its sub-object holders.
            _comRelease.IfComObjectThenRelease(_com_shape);

            // Disposes all thirteen holders created in the constructor. A holder added there needs
            // a matching line here, or it is never disposed.
            _line.Dispose();
            _fill.Dispose();
            _textFrame2.Dispose();
            _placeholderFormat.Dispose();
            _tagCollection.Dispose();
            _adjustments.Dispose();
            _chart.Dispose();
            _connectorFormat.Dispose();
            _softEdge.Dispose();
            _glow.Dispose();
            _threeD.Dispose();
            _reflection.Dispose();
            _shadow.Dispose();
        }

        /// <summary>
        /// Moves the shape horizontally by delta points relative to where it is now. For example,
        /// Left 100 followed by IncrementLeft(-25) leaves Left at 75.
        /// </summary>
        public void IncrementLeft(float delta)
        {
            try
            {
                _com_shape.IncrementLeft(delta);
            }
            catch (Exception e)
            {
                throw e.WrapException();
            }
        }

        /// <summary>
        /// Vertical counterpart of IncrementLeft. For example, Top 50 followed by IncrementTop(10)
        /// gives 60.
        /// </summary>
        public void IncrementTop(float delta)
        {
            try
            {
                _com_shape.IncrementTop(delta);
            }
            catch (Exception e)
            {
                throw e.WrapException();
            }
        }


        /// <summary>
        /// Makes this shape's formatting the default for new shapes in PowerPoint. Failures are
        /// wrapped like everywhere else.
        /// </summary>
        public void SetShapesDefaultProperties()
        {
            try
            {
                _com_shape.SetShapesDefaultProperties();
            }
            catch (Exception e)
            {
                throw e.WrapException();
            }
        }

        /// <summary>
        /// No try/catch here, so exceptions from ClearTextService leave as thrown rather than
        /// through WrapException. The raw COM shape is handed over, not this wrapper.
        /// </summary>
        public void UnsafeClearText() => ClearTextService.ClearText(_com_shape);

        /// <summary>
        /// The interop MsoZOrderCmd is taken and forwarded directly, without the enum cast used by
        /// the properties.
        /// </summary>
        public void ZOrder(MsoZOrderCmd command)
        {
            try
            {
                _com_shape.ZOrder(command);
            }
            catch (Exception e)
            {
                throw e.WrapException();
            }
        }

        /// <summary>
        /// Created on the first Adjustments read through the holder and disposed in Dispose; the
        /// same lifecycle applies to every LazyDisposableComObject field here.
        /// </summary>
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Adjustments, Adjustments> _adjustments;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Chart, Chart> _chart;
        /// <summary>
        /// The wrapped COM shape. Every scalar member and holder delegate reads through it, and
        /// Dispose releases it.
        /// </summary>
        private readonly OfficeShape _com_shape;
        /// <summary>
        /// Shared with every sub-object wrapper the holders create, and used by Dispose on the COM
        /// shape.
        /// </summary>
        private readonly IComRelease _comRelease;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ConnectorFormat, ConnectorFormat> _connectorFormat;
        /// <summary>
        /// Checked at the start of Dispose and passed to each holder and wrapper.
        /// </summary>
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.FillFormat, FillFormat> _fill;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.GlowFormat, Dratanor.Office.GlowFormat> _glow;
        /// <summary>
        /// Dispose uses it to return early on repeat calls.
        /// </summary>
        private readonly InterlockedBoolean _isDisposed;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.LineFormat, LineFormat> _line;
        private readonly IShapeParent _parent;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.PlaceholderFormat, PlaceholderFormat> _placeholderFormat;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.ReflectionFormat, Dratanor.Office.ReflectionFormat> _reflection;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ShadowFormat, ShadowFormat> _shadow;
        private readonly IShapeCollectionInternal _shapeCollection;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.SoftEdgeFormat, Dratanor.Office.SoftEdgeFormat> _softEdge;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Tags, TagCollection> _tagCollection;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.TextFrame2, TextFrame2> _textFrame2;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ThreeDFormat, ThreeDFormat> _threeD;
    }
}
