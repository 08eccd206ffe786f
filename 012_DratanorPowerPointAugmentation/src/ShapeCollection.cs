/*
 * Keeps an augmented view of a core shape collection: a SyncedCollection wraps each core shape in
 * an IObject, and all wrappers share one ShapeCollectionTagsSynchronizer. Methods that create
 * shapes call the core collection, register the new core shape with AddExplicit and raise Inserted
 * themselves. Group, Remove and the object-based Range first call Synchronize so indices match the
 * core, and Group and Remove call it again afterwards so the wrappers follow the core's new
 * contents. Synchronize compares the wrappers with the core and raises Removed for vanished shapes
 * before Inserted for new ones. The core collection is fetched anew through a delegate on every
 * call.
 */
using Dratanor.Events;
using Dratanor.Library.Extensions;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using Dratanor.PowerPoint.Augmentation.Tags;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.PowerPoint.Augmentation
{
  public partial class ShapeCollection : IObjectCollectionInternal
  {
    /// <summary>
    /// Delegate that yields the core shape collection; it is invoked on each operation instead of
    /// being held as an object, so every call works against whatever collection it currently
    /// returns.
    /// </summary>
    private readonly Func<IShapeCollection> _coreShapes;
    /// <summary>
    /// Pairs each core shape with its augmented IObject; GetOneIndexOf, GetForCore, AddExplicit and
    /// SyncWithCore all go through it, and its factory builds the wrapper for each core shape it
    /// takes on.
    /// </summary>
    private readonly SyncedCollection<PowerPoint.IShape, IObject> _collection;
    /// <summary>
    /// One tags synchronizer shared by this collection, every wrapper the factory creates and every
    /// ShapeRange handed out by the index-based Range.
    /// </summary>
    private readonly ShapeCollectionTagsSynchronizer _tagsSynchronizer;
    /// <summary>
    /// Event sources behind Inserted and Removed; Inserted is raised both by the Add methods and by
    /// Synchronize, Removed only by Synchronize.
    /// </summary>
    private EventSource<IObjectCollection, ShapeEventArgs> _inserted;
    private EventSource<IObjectCollection, ShapeEventArgs> _removed;

    /// <summary>
    /// The tags synchronizer is assigned before the SyncedCollection is built because the factory
    /// lambda reads that field; if SyncedCollection calls the factory during its own construction,
    /// the field is already set.
    /// </summary>
    public ShapeCollection(Func<IShapeCollection> coreShapes, IDispatcherGuard dispatcherGuard, IObservable<long> tagSyncObservable)
    {
      _coreShapes = coreShapes;
      _tagsSynchronizer = new ShapeCollectionTagsSynchronizer(tagSyncObservable, this);
      // The factory runs once for each core shape that needs a wrapper, and each wrapper gets the
      // same shared tags synchronizer.
      _collection = new SyncedCollection<PowerPoint.IShape, IObject>(
        _coreShapes,
        s => ObjectBase.CreateObject(s, _tagsSynchronizer)
      );
    }

    /// <summary>
    /// Both properties hand out the subscription side of the event sources; within one Synchronize
    /// pass, subscribers receive all Removed notifications before any Inserted one.
    /// </summary>
    public Events.IEvent<IObjectCollection, ShapeEventArgs> Inserted => _inserted.Get();
    public Events.IEvent<IObjectCollection, ShapeEventArgs> Removed => _removed.Get();

    /// <summary>
    /// Explicit implementation so a caller holding only IObjectCollection can run the same
    /// compare-and-raise pass as Synchronize.
    /// </summary>
    void IObjectCollection.ForceSynchronize()
    {
      Synchronize();
    }

    /// <summary>
    /// Non-generic enumeration forwards to the generic iterator, so both yield the same wrappers in
    /// the same order.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Maps wrappers to their indices in the synchronized collection. Example: for three objects
    /// where the middle one is unknown, the result holds two indices in input order; a duplicated
    /// object yields its index twice; an empty input yields an empty array. Callers synchronize
    /// first so the indices match the core's current order.
    /// </summary>
    private int[] GetIndicesForObjects(IEnumerable<IObject> objects)
    {
      // Objects for which GetOneIndexOf returns null are dropped silently here; the callers decide
      // whether an empty result is an error.
      return objects
        .Select(x => _collection.GetOneIndexOf(x))
        .Where(x => x != null)
        .Select(x => x.Value)
        .ToArray();
    }

    /// <summary>
    /// Creates a straight line from (startX, startY) to (endX, endY). No size check applies here,
    /// unlike AddShape, so a zero-length line is passed to the core as given.
    /// </summary>
    public ILine AddLine(float startX, float startY, float endX, float endY)
    {
      var coreShape = _coreShapes().AddLine(startX, startY, endX, endY);
      // The cast to ILine relies on the wrapper factory producing an ILine for a core line shape;
      // AddExplicit registers the shape right away instead of waiting for Synchronize.
      var shape = (ILine) _collection.AddExplicit(coreShape);
      // Raised directly because the shape entered the collection through AddExplicit, not through
      // the comparison in Synchronize.
      _inserted.Raise(this, new ShapeEventArgs(shape));
      return shape;
    }

    /// <summary>
    /// Builds a picture as a rectangle autoshape whose background is the image file. Width and
    /// height are not validated here, unlike AddShape, and the core shape is created before the
    /// image file is used, so a failure in SetBackgroundImage leaves the rectangle in the
    /// collection without an Inserted event.
    /// </summary>
    public IShape AddPicture(string fileName, float left, float top, float width, float height)
    {
      // This Rectangle instance only supplies the same Initialize step that AddShape applies to a
      // Rectangle definition.
      var rect = new Rectangle();
      var coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRectangle, left, top, width, height);
      // Initialize runs on the core shape before wrapping, matching the order used in AddShape.
      rect.Initialize(coreShape);
      // The wrapper is needed before styling because Visible, LineFormat, FillFormat and
      // SetBackgroundImage are set through the augmented shape, not the core one.
      var shape = (IShape)_collection.AddExplicit(coreShape);
      shape.Visible = true;
      // Outline and fill brush are switched off, so only the background image set next is drawn
      // inside the rectangle.
      shape.LineFormat.SetNone();
      shape.FillFormat.FillBrush = Brushes.None;
      shape.SetBackgroundImage(fileName);
      // Inserted is raised after all styling, so subscribers receive the finished picture shape.
      _inserted.Raise(this, new ShapeEventArgs(shape));
      return shape;
    }

    /// <summary>
    /// Creates an autoshape from a shape definition. The definition's runtime type picks the core
    /// creation call, the definition then initializes the new core shape, and only after that is
    /// the shape wrapped and Inserted raised. Only definitions that also implement
    /// IShapeDefinitionInternal and match a listed case are accepted; any other throws
    /// NotSupportedException before a core shape exists.
    /// </summary>
    public IShape AddShape<TShapeDefinition>(TShapeDefinition definition, float left, float top, float width, float height)
      where TShapeDefinition : IShapeDefinition
    {
      // The type check runs before the size check, so an unknown definition reports
      // NotSupportedException even when the size is also invalid.
      if (!(definition is IShapeDefinitionInternal def)) throw new NotSupportedException("Unknown shape definition");

      // Rejects non-positive sizes and positive sizes that IsCloseTo treats as zero: a width of 0
      // fails the first test, a negative height fails the third, and a tiny positive width can
      // still fail the second. Left and top are not checked.
      if (width <= 0 || width.IsCloseTo(0) || height <= 0 || height.IsCloseTo(0))
        throw new InvalidOperationException("Size of the shape is too small to render.");
      
      // Assigned by exactly one switch branch; the default branch throws, so the variable is
      // always set when the switch ends.
      PowerPoint.IShape coreShape;

      // Cases test the definition's runtime type from top to bottom and the first match wins; each
      // branch creates one core shape, and every branch except TextBox goes through AddShape with
      // its matching AutoShapeType.
      switch (def)
      {
        // Even an Undefined definition creates a real core shape, using the undefined autoshape
        // type.
        case Undefined _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeUndefined, left, top, width, height);
          break;

        // Text boxes use their own core creation call instead of an AutoShapeType value.
        case TextBox _:
          coreShape = _coreShapes().AddTextBox(left, top, width, height);
          break;
        
        case Rectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRectangle, left, top, width, height);
          break;

        case Parallelogram _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeParallelogram, left, top, width, height);
          break;

        case Trapezoid _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeTrapezoid, left, top, width, height);
          break;

        case Diamond _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDiamond, left, top, width, height);
          break;

        case RoundedRectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRoundedRectangle, left, top, width, height);
          break;

        case Octagon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeOctagon, left, top, width, height);
          break;

        case IsoscelesTriangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeIsoscelesTriangle, left, top, width, height);
          break;

        case RightTriangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRightTriangle, left, top, width, height);
          break;

        case Oval _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeOval, left, top, width, height);
          break;

        case Hexagon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeHexagon, left, top, width, height);
          break;

        case Cross _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCross, left, top, width, height);
          break;

        case RegularPentagon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRegularPentagon, left, top, width, height);
          break;

        case Can _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCan, left, top, width, height);
          break;

        case Cube _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCube, left, top, width, height);
          break;

        case Bevel _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeBevel, left, top, width, height);
          break;

        case FoldedCorner _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFoldedCorner, left, top, width, height);
          break;

        case SmileyFace _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSmileyFace, left, top, width, height);
          break;

        case Donut _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDonut, left, top, width, height);
          break;

        case NoSymbol _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeNoSymbol, left, top, width, height);
          break;

        case BlockArc _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeBlockArc, left, top, width, height);
          break;

        case Heart _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeHeart, left, top, width, height);
          break;

        case LightningBolt _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLightningBolt, left, top, width, height);
          break;

        case Sun _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSun, left, top, width, height);
          break;

        case Moon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeMoon, left, top, width, height);
          break;

        case Arc _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeArc, left, top, width, height);
          break;

        case DoubleBracket _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDoubleBracket, left, top, width, height);
          break;

        case DoubleBrace _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDoubleBrace, left, top, width, height);
          break;

        case Plaque _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapePlaque, left, top, width, height);
          break;

        case LeftBracket _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftBracket, left, top, width, height);
          break;

        case RightBracket _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRightBracket, left, top, width, height);
          break;

        case LeftBrace _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftBrace, left, top, width, height);
          break;

        case RightBrace _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRightBrace, left, top, width, height);
          break;

        case RightArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRightArrow, left, top, width, height);
          break;

        case LeftArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftArrow, left, top, width, height);
          break;

        case UpArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeUpArrow, left, top, width, height);
          break;

        case DownArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDownArrow, left, top, width, height);
          break;

        case LeftRightArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftRightArrow, left, top, width, height);
          break;

        case UpDownArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeUpDownArrow, left, top, width, height);
          break;

        case QuadArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeQuadArrow, left, top, width, height);
          break;

        case LeftRightUpArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftRightUpArrow, left, top, width, height);
          break;

        case BentArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeBentArrow, left, top, width, height);
          break;

        case UTurnArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeUTurnArrow, left, top, width, height);
          break;

        case LeftUpArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftUpArrow, left, top, width, height);
          break;

        case BentUpArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeBentUpArrow, left, top, width, height);
          break;

        case CurvedRightArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCurvedRightArrow, left, top, width, height);
          break;

        case CurvedLeftArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCurvedLeftArrow, left, top, width, height);
          break;

        case CurvedUpArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCurvedUpArrow, left, top, width, height);
          break;

        case CurvedDownArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCurvedDownArrow, left, top, width, height);
          break;

        case StripedRightArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeStripedRightArrow, left, top, width, height);
          break;

        case NotchedRightArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeNotchedRightArrow, left, top, width, height);
          break;

        case Pentagon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapePentagon, left, top, width, height);
          break;

        case Chevron _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeChevron, left, top, width, height);
          break;

        case RightArrowCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRightArrowCallout, left, top, width, height);
          break;

        case LeftArrowCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftArrowCallout, left, top, width, height);
          break;

        case UpArrowCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeUpArrowCallout, left, top, width, height);
          break;

        case DownArrowCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDownArrowCallout, left, top, width, height);
          break;

        case LeftRightArrowCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftRightArrowCallout, left, top, width, height);
          break;

        case UpDownArrowCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeUpDownArrowCallout, left, top, width, height);
          break;

        case QuadArrowCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeQuadArrowCallout, left, top, width, height);
          break;

        case CircularArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCircularArrow, left, top, width, height);
          break;

        case FlowchartProcess _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartProcess, left, top, width, height);
          break;

        case FlowchartAlternateProcess _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartAlternateProcess, left, top, width, height);
          break;

        case FlowchartDecision _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartDecision, left, top, width, height);
          break;

        case FlowchartData _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartData, left, top, width, height);
          break;

        case FlowchartPredefinedProcess _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartPredefinedProcess, left, top, width, height);
          break;

        case FlowchartInternalStorage _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartInternalStorage, left, top, width, height);
          break;

        case FlowchartDocument _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartDocument, left, top, width, height);
          break;

        case FlowchartMultidocument _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartMultidocument, left, top, width, height);
          break;

        case FlowchartTerminator _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartTerminator, left, top, width, height);
          break;

        case FlowchartPreparation _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartPreparation, left, top, width, height);
          break;

        case FlowchartManualInput _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartManualInput, left, top, width, height);
          break;

        case FlowchartManualOperation _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartManualOperation, left, top, width, height);
          break;

        case FlowchartConnector _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartConnector, left, top, width, height);
          break;

        case FlowchartOffpageConnector _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartOffpageConnector, left, top, width, height);
          break;

        case FlowchartCard _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartCard, left, top, width, height);
          break;

        case FlowchartPunchedTape _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartPunchedTape, left, top, width, height);
          break;

        case FlowchartSummingJunction _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartSummingJunction, left, top, width, height);
          break;

        case FlowchartOr _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartOr, left, top, width, height);
          break;

        case FlowchartCollate _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartCollate, left, top, width, height);
          break;

        case FlowchartSort _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartSort, left, top, width, height);
          break;

        case FlowchartExtract _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartExtract, left, top, width, height);
          break;

        case FlowchartMerge _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartMerge, left, top, width, height);
          break;

        case FlowchartStoredData _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartStoredData, left, top, width, height);
          break;

        case FlowchartDelay _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartDelay, left, top, width, height);
          break;

        case FlowchartSequentialAccessStorage _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartSequentialAccessStorage, left, top, width, height);
          break;

        case FlowchartMagneticDisk _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartMagneticDisk, left, top, width, height);
          break;

        case FlowchartDirectAccessStorage _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartDirectAccessStorage, left, top, width, height);
          break;

        case FlowchartDisplay _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartDisplay, left, top, width, height);
          break;

        case Explosion1 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeExplosion1, left, top, width, height);
          break;

        case Explosion2 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeExplosion2, left, top, width, height);
          break;

        // The star cases map each PointStarN definition to the AutoShapeType name that puts the
        // point count first, e.g. PointStar4 to msoShape4pointStar and PointStar32 to
        // msoShape32pointStar.
        case PointStar4 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape4pointStar, left, top, width, height);
          break;

        case PointStar5 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape5pointStar, left, top, width, height);
          break;

        case PointStar8 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape8pointStar, left, top, width, height);
          break;

        case PointStar16 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape16pointStar, left, top, width, height);
          break;

        case PointStar24 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape24pointStar, left, top, width, height);
          break;

        case PointStar32 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape32pointStar, left, top, width, height);
          break;

        case UpRibbon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeUpRibbon, left, top, width, height);
          break;

        case DownRibbon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDownRibbon, left, top, width, height);
          break;

        case CurvedUpRibbon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCurvedUpRibbon, left, top, width, height);
          break;

        case CurvedDownRibbon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCurvedDownRibbon, left, top, width, height);
          break;

        case VerticalScroll _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeVerticalScroll, left, top, width, height);
          break;

        case HorizontalScroll _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeHorizontalScroll, left, top, width, height);
          break;

        case Wave _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeWave, left, top, width, height);
          break;

        case DoubleWave _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDoubleWave, left, top, width, height);
          break;

        case RectangularCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRectangularCallout, left, top, width, height);
          break;

        case RoundedRectangularCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRoundedRectangularCallout, left, top, width, height);
          break;

        case OvalCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeOvalCallout, left, top, width, height);
          break;

        case CloudCallout _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCloudCallout, left, top, width, height);
          break;

        case LineCallout1 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout1, left, top, width, height);
          break;

        case LineCallout2 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout2, left, top, width, height);
          break;

        case LineCallout3 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout3, left, top, width, height);
          break;

        case LineCallout4 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout4, left, top, width, height);
          break;

        case LineCallout1AccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout1AccentBar, left, top, width, height);
          break;

        case LineCallout2AccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout2AccentBar, left, top, width, height);
          break;

        case LineCallout3AccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout3AccentBar, left, top, width, height);
          break;

        case LineCallout4AccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout4AccentBar, left, top, width, height);
          break;

        case LineCallout1NoBorder _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout1NoBorder, left, top, width, height);
          break;

        case LineCallout2NoBorder _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout2NoBorder, left, top, width, height);
          break;

        case LineCallout3NoBorder _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout3NoBorder, left, top, width, height);
          break;

        case LineCallout4NoBorder _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout4NoBorder, left, top, width, height);
          break;

        case LineCallout1BorderandAccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout1BorderandAccentBar, left, top, width, height);
          break;

        case LineCallout2BorderandAccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout2BorderandAccentBar, left, top, width, height);
          break;

        case LineCallout3BorderandAccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout3BorderandAccentBar, left, top, width, height);
          break;

        case LineCallout4BorderandAccentBar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineCallout4BorderandAccentBar, left, top, width, height);
          break;

        case ActionButtonCustom _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonCustom, left, top, width, height);
          break;

        case ActionButtonHome _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonHome, left, top, width, height);
          break;

        case ActionButtonHelp _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonHelp, left, top, width, height);
          break;

        case ActionButtonInformation _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonInformation, left, top, width, height);
          break;

        // The definition name's casing differs from the AutoShapeType name here; the mapping is by
        // case, not by name.
        case ActionButtonBackorPrevious _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonBackOrPrevious, left, top, width, height);
          break;

        case ActionButtonForwardorNext _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonForwardOrNext, left, top, width, height);
          break;

        case ActionButtonBeginning _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonBeginning, left, top, width, height);
          break;

        case ActionButtonEnd _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonEnd, left, top, width, height);
          break;

        case ActionButtonReturn _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonReturn, left, top, width, height);
          break;

        case ActionButtonDocument _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonDocument, left, top, width, height);
          break;

        case ActionButtonSound _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonSound, left, top, width, height);
          break;

        case ActionButtonMovie _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeActionButtonMovie, left, top, width, height);
          break;

        case Balloon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeBalloon, left, top, width, height);
          break;

        // NotPrimitive is handled like any other value and is passed to AddShape as is.
        case NotPrimitive _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeNotPrimitive, left, top, width, height);
          break;

        case FlowchartOfflineStorage _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFlowchartOfflineStorage, left, top, width, height);
          break;

        case LeftRightRibbon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftRightRibbon, left, top, width, height);
          break;
        
        case DiagonalStripe _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDiagonalStripe, left, top, width, height);
          break;

        case Pie _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapePie, left, top, width, height);
          break;

        case NonIsoscelesTrapezoid _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeNonIsoscelesTrapezoid, left, top, width, height);
          break;

        case Decagon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDecagon, left, top, width, height);
          break;

        case Heptagon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeHeptagon, left, top, width, height);
          break;

        case Dodecagon _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeDodecagon, left, top, width, height);
          break;

        case PointStar6 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape6pointStar, left, top, width, height);
          break;

        case PointStar7 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape7pointStar, left, top, width, height);
          break;

        case PointStar10 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape10pointStar, left, top, width, height);
          break;

        case PointStar12 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShape12pointStar, left, top, width, height);
          break;

        case Round1Rectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRound1Rectangle, left, top, width, height);
          break;

        case Round2SameRectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRound2SameRectangle, left, top, width, height);
          break;

        case Round2DiagRectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeRound2DiagRectangle, left, top, width, height);
          break;

        case SnipRoundRectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSnipRoundRectangle, left, top, width, height);
          break;

        case Snip1Rectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSnip1Rectangle, left, top, width, height);
          break;

        case Snip2SameRectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSnip2SameRectangle, left, top, width, height);
          break;

        case Snip2DiagRectangle _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSnip2DiagRectangle, left, top, width, height);
          break;

        case Frame _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFrame, left, top, width, height);
          break;

        case HalfFrame _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeHalfFrame, left, top, width, height);
          break;

        case Tear _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeTear, left, top, width, height);
          break;

        case Chord _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeChord, left, top, width, height);
          break;

        case Corner _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCorner, left, top, width, height);
          break;

        case MathPlus _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeMathPlus, left, top, width, height);
          break;

        case MathMinus _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeMathMinus, left, top, width, height);
          break;

        case MathMultiply _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeMathMultiply, left, top, width, height);
          break;

        case MathDivide _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeMathDivide, left, top, width, height);
          break;

        case MathEqual _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeMathEqual, left, top, width, height);
          break;

        case MathNotEqual _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeMathNotEqual, left, top, width, height);
          break;

        case CornerTabs _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCornerTabs, left, top, width, height);
          break;

        case SquareTabs _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSquareTabs, left, top, width, height);
          break;

        case PlaqueTabs _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapePlaqueTabs, left, top, width, height);
          break;

        case Gear6 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeGear6, left, top, width, height);
          break;

        case Gear9 _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeGear9, left, top, width, height);
          break;

        case Funnel _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeFunnel, left, top, width, height);
          break;

        case PieWedge _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapePieWedge, left, top, width, height);
          break;

        case LeftCircularArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftCircularArrow, left, top, width, height);
          break;

        case LeftRightCircularArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLeftRightCircularArrow, left, top, width, height);
          break;

        case SwooshArrow _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeSwooshArrow, left, top, width, height);
          break;

        case Cloud _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeCloud, left, top, width, height);
          break;

        case ChartX _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeChartX, left, top, width, height);
          break;

        case ChartStar _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeChartStar, left, top, width, height);
          break;

        case ChartPlus _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeChartPlus, left, top, width, height);
          break;

        case LineInverse _:
          coreShape = _coreShapes().AddShape(AutoShapeType.msoShapeLineInverse, left, top, width, height);
          break;

        // Reached by an internal definition type with no case above; no core shape has been
        // created yet, so nothing needs undoing.
        default:
          throw new NotSupportedException();
      }

      // The definition's setup is applied to the core shape before it is wrapped and before
      // Inserted is raised, so subscribers never see an uninitialized shape.
      def.Initialize(coreShape);
      // The cast relies on the factory producing an IShape for every autoshape or text box created
      // above.
      var shape = (IShape) _collection.AddExplicit(coreShape);

      // Raised directly for the same reason as in AddLine: the shape was registered through
      // AddExplicit, not found by Synchronize.
      _inserted.Raise(this, new ShapeEventArgs(shape));
      return shape;
    }

    /// <summary>
    /// Starts a freeform drawing at (x, y) and returns the builder only as IDisposable, so the
    /// caller's job is to dispose it. No Inserted event is raised at this point.
    /// </summary>
    public IDisposable BuildFreeForm(float x, float y)
    {
      // The core builder is cast to PowerPoint.IFreeFormBuilder, so the core collection must
      // return that type; the builder receives the SyncedCollection itself rather than this class.
      return new FreeFormBuilder((PowerPoint.IFreeFormBuilder)_coreShapes().BuildFreeForm(x, y), _collection);
    }

    /// <summary>
    /// Deletes every core shape, then reports the removals through Synchronize.
    /// </summary>
    public void Clear()
    {
      // The result is discarded, so differences found at this point raise no events; shapes that
      // appeared in the core since the last sync get no Inserted event before they are deleted.
      _collection.SyncWithCore();

      // The range is deleted and then disposed by the using block, even if Delete throws.
      using (var coreShapes = _coreShapes().Range())
      {
         coreShapes.Delete();
      }

      // This pass raises Removed for each wrapper whose core shape is gone after the delete.
      Synchronize();
    }

    /// <summary>
    /// Refreshes this level first, then asks each wrapper to synchronize itself, so shapes found by
    /// that first pass are included in the loop and shapes it removed are skipped.
    /// </summary>
    internal void DeepSynchronize()
    {
      Synchronize();

      // Iterates the SyncedCollection directly, in its current order, calling ForceSynchronize on
      // each wrapper.
      foreach (var obj in _collection)
        obj.ForceSynchronize();
    }

    /// <summary>
    /// Looks up the wrapper for a core shape without synchronizing first; Group synchronizes just
    /// before calling it so the new group shape is already tracked.
    /// </summary>
    public IObject GetAugmented(PowerPoint.IShape coreShape)
    {
      return _collection.GetForCore(coreShape);
    }

    /// <summary>
    /// A lazy iterator over the current wrappers; it does not synchronize, so it reflects the state
    /// as of the last sync or Add call, and nothing runs until the caller starts enumerating.
    /// </summary>
    public IEnumerator<IObject> GetEnumerator()
    {      
      foreach (var shape in _collection)
        yield return shape;
    }

    /// <summary>
    /// Groups the given objects in the core and returns the wrapper for the resulting group shape.
    /// Objects not in the collection are skipped, but when none are found it throws instead of
    /// asking the core for an empty group.
    /// </summary>
    public IObject Group(params IObject[] objects)
    {
      // Synchronizing before computing indices ties the positions to the core's current order;
      // stale indices could group the wrong shapes.
      Synchronize();

      var indices = GetIndicesForObjects(objects);

      // An empty params array also ends here, since it produces no indices.
      if (indices.Length == 0)
        throw new InvalidOperationException("None of the objects exist in the collection");

      PowerPoint.IShape group;
      // The range is disposed as soon as the group exists; only the returned group shape is kept
      // for the lookup below.
      using (var coreRange = _coreShapes().Range(indices))
      {
        group = coreRange.Group();
      }

      // This second pass runs before GetAugmented so the new group shape is tracked when it is
      // looked up; it also raises Removed and Inserted for whatever changed in the core's listing.
      Synchronize();
      return GetAugmented(group);
    }

    /// <summary>
    /// Pastes straight into the core without synchronizing, so pasted shapes get wrappers and
    /// Inserted events only at the next Synchronize.
    /// </summary>
    public void Paste()
    {
      _coreShapes().Paste();
    }

    /// <summary>
    /// Builds a range from wrappers: synchronizes, converts them to indices, and throws when none
    /// are found. Unknown objects alongside found ones are dropped, and an empty array also throws.
    /// </summary>
    public IShapeRange Range(ImmutableArray<IObject> objects)
    {
      Synchronize();

      var indices = GetIndicesForObjects(objects);

      if (indices.Length == 0)
        throw new InvalidOperationException("None of the objects exist in the collection");

      // Delegates to the index overload, which takes the indices as they are; they are valid
      // because Synchronize ran just above.
      return Range(indices);
    }

    /// <summary>
    /// Passes indices straight to the core with no synchronization or validation, so callers must
    /// supply indices that match the core's current order. The returned ShapeRange shares this
    /// collection and its tags synchronizer.
    /// </summary>
    public IShapeRange Range(params int[] shapeIndices)
    {
      return new ShapeRange(_coreShapes().Range(shapeIndices), this, _tagsSynchronizer);
    }

    /// <summary>
    /// Deletes the given objects from the core and reports each one through Removed.
    /// </summary>
    public void Remove(params IObject[] objects)
    {
      Synchronize();

      var indices = GetIndicesForObjects(objects);

      // Unlike Group and Range, finding none of the objects is not an error: the method returns
      // without touching the core or raising events.
      if (indices.Length == 0)
        return;

      // All found shapes are deleted as one range, which is then disposed; unknown objects among
      // them were already ignored.
      using (var toRemove = _coreShapes().Range(indices))
        toRemove.Delete();

      // Raises Removed for each wrapper whose core shape is now gone.
      Synchronize();
    }

    /// <summary>
    /// Compares the wrappers with the core via SyncWithCore and raises one event per change; the
    /// third tuple element is ignored.
    /// </summary>
    public void Synchronize()
    {
      var (added, removed, _) = _collection.SyncWithCore();

      // All removals are raised before any insertion, so when one pass both loses and gains
      // shapes, as can happen after Group, listeners receive the removals first.
      foreach (var shape in removed)
        _removed.Raise(this, new ShapeEventArgs(shape));

      // Inserted from here covers shapes that reached the core by means other than the Add
      // methods, such as Paste or a freeform builder.
      foreach (var shape in added)
        _inserted.Raise(this, new ShapeEventArgs(shape));
    }
  }
}
