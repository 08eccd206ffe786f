/*
 * Maps each Office AutoShapeType value to a new shape-definition object, and defines those
 * objects. A definition carries a shape's adjustable geometry values between this layer and a core
 * IShape. GetShapeDefinition picks the type. Every definition then offers the same two steps
 * through IShapeDefinitionInternal. Initialize pushes its stored values into
 * coreShape.Adjustments, and for Trapezoid also into Rotation. Synchronize reads those values back
 * and returns either the same instance or a new one holding what it read. No definition changes
 * after construction, so a change on the shape always shows up as a different object; most
 * definitions hold no values, and for them both steps do nothing.
 */
using System;
using Dratanor.Library.Extensions;
using Office2 = Dratanor.Office;

namespace Dratanor.PowerPoint.Augmentation.Shapes;

using IShape = Dratanor.PowerPoint.IShape;

/// <summary>
/// Holds no state and serves only as a container. The definitions are nested types, so outside code
/// names them as AutoShapes.Chevron, AutoShapes.Pie and so on.
/// </summary>
public class AutoShapes {
    /// <summary>
    /// Returns a new definition on every call, built with its parameterless constructor.
    /// Definitions that carry values therefore start at zero, and for RectangularCallout at the
    /// record's default arguments of 0. Calling Initialize on such a fresh object writes those
    /// zeros into the core shape. Calling Synchronize on it instead adopts whatever the shape
    /// already holds, returning a new definition if the shape's values differ from zero.
    /// </summary>
    internal static IShapeDefinitionInternal GetShapeDefinition(Office2.AutoShapeType autoShapeType) {
        // Every case returns at once, so there is no fall-through between cases and the order of
        // the cases does not matter.
        switch (autoShapeType) {
            // msoShapeMixed gets a definition like any other value instead of reaching the
            // exception in the default branch.
            case Office2.AutoShapeType.msoShapeMixed: return new Mixed();
            // msoShapeUndefined is likewise mapped to a definition that does nothing, rather than
            // being rejected.
            case Office2.AutoShapeType.msoShapeUndefined: return new Undefined();
            // In the star cases the class names put the point count last: msoShape16pointStar
            // becomes PointStar16, msoShape4pointStar becomes PointStar4.
            case Office2.AutoShapeType.msoShape16pointStar: return new PointStar16();
            case Office2.AutoShapeType.msoShape24pointStar: return new PointStar24();
            case Office2.AutoShapeType.msoShape32pointStar: return new PointStar32();
            case Office2.AutoShapeType.msoShape4pointStar: return new PointStar4();
            case Office2.AutoShapeType.msoShape5pointStar: return new PointStar5();
            case Office2.AutoShapeType.msoShape6pointStar: return new PointStar6();
            case Office2.AutoShapeType.msoShape7pointStar: return new PointStar7();
            case Office2.AutoShapeType.msoShape8pointStar: return new PointStar8();
            case Office2.AutoShapeType.msoShape10pointStar: return new PointStar10();
            case Office2.AutoShapeType.msoShape12pointStar: return new PointStar12();
            // None of the action-button definitions carry values, so every case from here to
            // ActionButtonMovie yields an object whose Initialize and Synchronize do nothing.
            case Office2.AutoShapeType.msoShapeActionButtonCustom: return new ActionButtonCustom();
            case Office2.AutoShapeType.msoShapeActionButtonHome: return new ActionButtonHome();
            case Office2.AutoShapeType.msoShapeActionButtonHelp: return new ActionButtonHelp();
            case Office2.AutoShapeType.msoShapeActionButtonInformation: return new ActionButtonInformation();
            case Office2.AutoShapeType.msoShapeActionButtonBackOrPrevious: return new ActionButtonBackorPrevious();
            case Office2.AutoShapeType.msoShapeActionButtonForwardOrNext: return new ActionButtonForwardorNext();
            case Office2.AutoShapeType.msoShapeActionButtonBeginning: return new ActionButtonBeginning();
            case Office2.AutoShapeType.msoShapeActionButtonEnd: return new ActionButtonEnd();
            case Office2.AutoShapeType.msoShapeActionButtonReturn: return new ActionButtonReturn();
            case Office2.AutoShapeType.msoShapeActionButtonDocument: return new ActionButtonDocument();
            case Office2.AutoShapeType.msoShapeActionButtonSound: return new ActionButtonSound();
            case Office2.AutoShapeType.msoShapeActionButtonMovie: return new ActionButtonMovie();
            case Office2.AutoShapeType.msoShapeArc: return new Arc();
            case Office2.AutoShapeType.msoShapeBalloon: return new Balloon();
            case Office2.AutoShapeType.msoShapeBentArrow: return new BentArrow();
            case Office2.AutoShapeType.msoShapeBentUpArrow: return new BentUpArrow();
            case Office2.AutoShapeType.msoShapeBevel: return new Bevel();
            case Office2.AutoShapeType.msoShapeBlockArc: return new BlockArc();
            case Office2.AutoShapeType.msoShapeCan: return new Can();
            case Office2.AutoShapeType.msoShapeChartPlus: return new ChartPlus();
            case Office2.AutoShapeType.msoShapeChartStar: return new ChartStar();
            case Office2.AutoShapeType.msoShapeChartX: return new ChartX();
            // Chevron is the first case here whose definition stores a value; its parameterless
            // constructor sets the angle to 0.
            case Office2.AutoShapeType.msoShapeChevron: return new Chevron();
            // Chord starts with both its start and end angle at 0.
            case Office2.AutoShapeType.msoShapeChord: return new Chord();
            case Office2.AutoShapeType.msoShapeCircularArrow: return new CircularArrow();
            case Office2.AutoShapeType.msoShapeCloudCallout: return new CloudCallout();
            case Office2.AutoShapeType.msoShapeCloud: return new Cloud();
            case Office2.AutoShapeType.msoShapeCornerTabs: return new CornerTabs();
            // Corner starts with a width and height adjustment of 0 each.
            case Office2.AutoShapeType.msoShapeCorner: return new Corner();
            case Office2.AutoShapeType.msoShapeCross: return new Cross();
            case Office2.AutoShapeType.msoShapeCube: return new Cube();
            case Office2.AutoShapeType.msoShapeCurvedDownArrow: return new CurvedDownArrow();
            case Office2.AutoShapeType.msoShapeCurvedDownRibbon: return new CurvedDownRibbon();
            case Office2.AutoShapeType.msoShapeCurvedLeftArrow: return new CurvedLeftArrow();
            case Office2.AutoShapeType.msoShapeCurvedRightArrow: return new CurvedRightArrow();
            case Office2.AutoShapeType.msoShapeCurvedUpArrow: return new CurvedUpArrow();
            case Office2.AutoShapeType.msoShapeCurvedUpRibbon: return new CurvedUpRibbon();
            case Office2.AutoShapeType.msoShapeDecagon: return new Decagon();
            // DiagonalStripe starts with a corner size of 0.
            case Office2.AutoShapeType.msoShapeDiagonalStripe: return new DiagonalStripe();
            case Office2.AutoShapeType.msoShapeDiamond: return new Diamond();
            case Office2.AutoShapeType.msoShapeDodecagon: return new Dodecagon();
            case Office2.AutoShapeType.msoShapeDonut: return new Donut();
            case Office2.AutoShapeType.msoShapeDoubleBrace: return new DoubleBrace();
            case Office2.AutoShapeType.msoShapeDoubleBracket: return new DoubleBracket();
            case Office2.AutoShapeType.msoShapeDoubleWave: return new DoubleWave();
            case Office2.AutoShapeType.msoShapeDownArrowCallout: return new DownArrowCallout();
            case Office2.AutoShapeType.msoShapeDownArrow: return new DownArrow();
            case Office2.AutoShapeType.msoShapeDownRibbon: return new DownRibbon();
            case Office2.AutoShapeType.msoShapeExplosion1: return new Explosion1();
            case Office2.AutoShapeType.msoShapeExplosion2: return new Explosion2();
            case Office2.AutoShapeType.msoShapeFlowchartAlternateProcess: return new FlowchartAlternateProcess();
            case Office2.AutoShapeType.msoShapeFlowchartCard: return new FlowchartCard();
            case Office2.AutoShapeType.msoShapeFlowchartCollate: return new FlowchartCollate();
            case Office2.AutoShapeType.msoShapeFlowchartConnector: return new FlowchartConnector();
            case Office2.AutoShapeType.msoShapeFlowchartData: return new FlowchartData();
            case Office2.AutoShapeType.msoShapeFlowchartDecision: return new FlowchartDecision();
            case Office2.AutoShapeType.msoShapeFlowchartDelay: return new FlowchartDelay();
            case Office2.AutoShapeType.msoShapeFlowchartDirectAccessStorage: return new FlowchartDirectAccessStorage();
            case Office2.AutoShapeType.msoShapeFlowchartDisplay: return new FlowchartDisplay();
            case Office2.AutoShapeType.msoShapeFlowchartDocument: return new FlowchartDocument();
            case Office2.AutoShapeType.msoShapeFlowchartExtract: return new FlowchartExtract();
            case Office2.AutoShapeType.msoShapeFlowchartInternalStorage: return new FlowchartInternalStorage();
            case Office2.AutoShapeType.msoShapeFlowchartMagneticDisk: return new FlowchartMagneticDisk();
            case Office2.AutoShapeType.msoShapeFlowchartManualInput: return new FlowchartManualInput();
            case Office2.AutoShapeType.msoShapeFlowchartManualOperation: return new FlowchartManualOperation();
            case Office2.AutoShapeType.msoShapeFlowchartMerge: return new FlowchartMerge();
            case Office2.AutoShapeType.msoShapeFlowchartMultidocument: return new FlowchartMultidocument();
            case Office2.AutoShapeType.msoShapeFlowchartOfflineStorage: return new FlowchartOfflineStorage();
            case Office2.AutoShapeType.msoShapeFlowchartOffpageConnector: return new FlowchartOffpageConnector();
            case Office2.AutoShapeType.msoShapeFlowchartOr: return new FlowchartOr();
            case Office2.AutoShapeType.msoShapeFlowchartPredefinedProcess: return new FlowchartPredefinedProcess();
            case Office2.AutoShapeType.msoShapeFlowchartPreparation: return new FlowchartPreparation();
            case Office2.AutoShapeType.msoShapeFlowchartProcess: return new FlowchartProcess();
            case Office2.AutoShapeType.msoShapeFlowchartPunchedTape: return new FlowchartPunchedTape();
            case Office2.AutoShapeType.msoShapeFlowchartSequentialAccessStorage: return new FlowchartSequentialAccessStorage();
            case Office2.AutoShapeType.msoShapeFlowchartSort: return new FlowchartSort();
            case Office2.AutoShapeType.msoShapeFlowchartStoredData: return new FlowchartStoredData();
            case Office2.AutoShapeType.msoShapeFlowchartSummingJunction: return new FlowchartSummingJunction();
            case Office2.AutoShapeType.msoShapeFlowchartTerminator: return new FlowchartTerminator();
            // FoldedCorner starts with a fold of 0, through a constructor that is public, unlike
            // the parameterless constructors of the other value-carrying definitions.
            case Office2.AutoShapeType.msoShapeFoldedCorner: return new FoldedCorner();
            // Frame starts with a thickness of 0; HalfFrame four cases below starts with both
            // thicknesses at 0.
            case Office2.AutoShapeType.msoShapeFrame: return new Frame();
            case Office2.AutoShapeType.msoShapeFunnel: return new Funnel();
            case Office2.AutoShapeType.msoShapeGear6: return new Gear6();
            case Office2.AutoShapeType.msoShapeGear9: return new Gear9();
            case Office2.AutoShapeType.msoShapeHalfFrame: return new HalfFrame();
            case Office2.AutoShapeType.msoShapeHeart: return new Heart();
            case Office2.AutoShapeType.msoShapeHeptagon: return new Heptagon();
            case Office2.AutoShapeType.msoShapeHexagon: return new Hexagon();
            case Office2.AutoShapeType.msoShapeHorizontalScroll: return new HorizontalScroll();
            // Uses the internal parameterless constructor, which sets the top position to 0, not
            // the 0.5 that IsoscelesTriangle.Default provides.
            case Office2.AutoShapeType.msoShapeIsoscelesTriangle: return new IsoscelesTriangle();
            case Office2.AutoShapeType.msoShapeLeftArrowCallout: return new LeftArrowCallout();
            case Office2.AutoShapeType.msoShapeLeftArrow: return new LeftArrow();
            case Office2.AutoShapeType.msoShapeLeftBrace: return new LeftBrace();
            case Office2.AutoShapeType.msoShapeLeftBracket: return new LeftBracket();
            case Office2.AutoShapeType.msoShapeLeftCircularArrow: return new LeftCircularArrow();
            case Office2.AutoShapeType.msoShapeLeftRightArrowCallout: return new LeftRightArrowCallout();
            case Office2.AutoShapeType.msoShapeLeftRightArrow: return new LeftRightArrow();
            case Office2.AutoShapeType.msoShapeLeftRightCircularArrow: return new LeftRightCircularArrow();
            case Office2.AutoShapeType.msoShapeLeftRightRibbon: return new LeftRightRibbon();
            case Office2.AutoShapeType.msoShapeLeftRightUpArrow: return new LeftRightUpArrow();
            case Office2.AutoShapeType.msoShapeLeftUpArrow: return new LeftUpArrow();
            case Office2.AutoShapeType.msoShapeLightningBolt: return new LightningBolt();
            case Office2.AutoShapeType.msoShapeLineCallout1AccentBar: return new LineCallout1AccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout1BorderandAccentBar: return new LineCallout1BorderandAccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout1NoBorder: return new LineCallout1NoBorder();
            case Office2.AutoShapeType.msoShapeLineCallout1: return new LineCallout1();
            case Office2.AutoShapeType.msoShapeLineCallout2AccentBar: return new LineCallout2AccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout2BorderandAccentBar: return new LineCallout2BorderandAccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout2NoBorder: return new LineCallout2NoBorder();
            case Office2.AutoShapeType.msoShapeLineCallout2: return new LineCallout2();
            case Office2.AutoShapeType.msoShapeLineCallout3AccentBar: return new LineCallout3AccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout3BorderandAccentBar: return new LineCallout3BorderandAccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout3NoBorder: return new LineCallout3NoBorder();
            case Office2.AutoShapeType.msoShapeLineCallout3: return new LineCallout3();
            case Office2.AutoShapeType.msoShapeLineCallout4AccentBar: return new LineCallout4AccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout4BorderandAccentBar: return new LineCallout4BorderandAccentBar();
            case Office2.AutoShapeType.msoShapeLineCallout4NoBorder: return new LineCallout4NoBorder();
            case Office2.AutoShapeType.msoShapeLineCallout4: return new LineCallout4();
            case Office2.AutoShapeType.msoShapeLineInverse: return new LineInverse();
            case Office2.AutoShapeType.msoShapeMathDivide: return new MathDivide();
            case Office2.AutoShapeType.msoShapeMathEqual: return new MathEqual();
            case Office2.AutoShapeType.msoShapeMathMinus: return new MathMinus();
            case Office2.AutoShapeType.msoShapeMathMultiply: return new MathMultiply();
            case Office2.AutoShapeType.msoShapeMathNotEqual: return new MathNotEqual();
            case Office2.AutoShapeType.msoShapeMathPlus: return new MathPlus();
            case Office2.AutoShapeType.msoShapeMoon: return new Moon();
            case Office2.AutoShapeType.msoShapeNonIsoscelesTrapezoid: return new NonIsoscelesTrapezoid();
            case Office2.AutoShapeType.msoShapeNoSymbol: return new NoSymbol();
            case Office2.AutoShapeType.msoShapeNotchedRightArrow: return new NotchedRightArrow();
            // msoShapeNotPrimitive maps to a definition that neither writes nor reads anything.
            case Office2.AutoShapeType.msoShapeNotPrimitive: return new NotPrimitive();
            case Office2.AutoShapeType.msoShapeOctagon: return new Octagon();
            case Office2.AutoShapeType.msoShapeOvalCallout: return new OvalCallout();
            case Office2.AutoShapeType.msoShapeOval: return new Oval();
            // Parallelogram, Pentagon and Pie each start with all of their values at 0.
            case Office2.AutoShapeType.msoShapeParallelogram: return new Parallelogram();
            case Office2.AutoShapeType.msoShapePentagon: return new Pentagon();
            case Office2.AutoShapeType.msoShapePie: return new Pie();
            case Office2.AutoShapeType.msoShapePieWedge: return new PieWedge();
            case Office2.AutoShapeType.msoShapePlaque: return new Plaque();
            case Office2.AutoShapeType.msoShapePlaqueTabs: return new PlaqueTabs();
            case Office2.AutoShapeType.msoShapeQuadArrowCallout: return new QuadArrowCallout();
            case Office2.AutoShapeType.msoShapeQuadArrow: return new QuadArrow();
            // new RectangularCallout() binds to the record's positional constructor with both
            // optional arguments left out, so both offsets start at 0.
            case Office2.AutoShapeType.msoShapeRectangularCallout: return new RectangularCallout();
            case Office2.AutoShapeType.msoShapeRectangle: return new Rectangle();
            case Office2.AutoShapeType.msoShapeRegularPentagon: return new RegularPentagon();
            case Office2.AutoShapeType.msoShapeRightArrowCallout: return new RightArrowCallout();
            case Office2.AutoShapeType.msoShapeRightArrow: return new RightArrow();
            case Office2.AutoShapeType.msoShapeRightBrace: return new RightBrace();
            case Office2.AutoShapeType.msoShapeRightBracket: return new RightBracket();
            case Office2.AutoShapeType.msoShapeRightTriangle: return new RightTriangle();
            // Round1Rectangle through RoundedRectangle all start with zero radii.
            case Office2.AutoShapeType.msoShapeRound1Rectangle: return new Round1Rectangle();
            case Office2.AutoShapeType.msoShapeRound2DiagRectangle: return new Round2DiagRectangle();
            case Office2.AutoShapeType.msoShapeRound2SameRectangle: return new Round2SameRectangle();
            case Office2.AutoShapeType.msoShapeRoundedRectangle: return new RoundedRectangle();
            case Office2.AutoShapeType.msoShapeRoundedRectangularCallout: return new RoundedRectangularCallout();
            case Office2.AutoShapeType.msoShapeSmileyFace: return new SmileyFace();
            // The four snipped-rectangle definitions all start with zero corner sizes.
            case Office2.AutoShapeType.msoShapeSnip1Rectangle: return new Snip1Rectangle();
            case Office2.AutoShapeType.msoShapeSnip2DiagRectangle: return new Snip2DiagRectangle();
            case Office2.AutoShapeType.msoShapeSnip2SameRectangle: return new Snip2SameRectangle();
            case Office2.AutoShapeType.msoShapeSnipRoundRectangle: return new SnipRoundRectangle();
            case Office2.AutoShapeType.msoShapeSquareTabs: return new SquareTabs();
            case Office2.AutoShapeType.msoShapeStripedRightArrow: return new StripedRightArrow();
            case Office2.AutoShapeType.msoShapeSun: return new Sun();
            case Office2.AutoShapeType.msoShapeSwooshArrow: return new SwooshArrow();
            // Tear starts with a tail length of 0.
            case Office2.AutoShapeType.msoShapeTear: return new Tear();
            // Trapezoid's parameterless constructor has an empty body, so skew and rotation keep
            // the float default of 0.
            case Office2.AutoShapeType.msoShapeTrapezoid: return new Trapezoid();
            case Office2.AutoShapeType.msoShapeUpArrowCallout: return new UpArrowCallout();
            case Office2.AutoShapeType.msoShapeUpArrow: return new UpArrow();
            case Office2.AutoShapeType.msoShapeUpDownArrowCallout: return new UpDownArrowCallout();
            case Office2.AutoShapeType.msoShapeUpDownArrow: return new UpDownArrow();
            case Office2.AutoShapeType.msoShapeUpRibbon: return new UpRibbon();
            case Office2.AutoShapeType.msoShapeUTurnArrow: return new UTurnArrow();
            case Office2.AutoShapeType.msoShapeVerticalScroll: return new VerticalScroll();
            case Office2.AutoShapeType.msoShapeWave: return new Wave();
            // Reached by any enum value without a case above, such as the one for FreeForm's shape
            // kind, if that exists. The caller gets NotSupportedException with no message rather
            // than a fallback definition.
            default: throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The only record among the definitions, so two instances with equal offsets compare equal by
    /// value, and Synchronize can build changed copies with `with`. Adjustment 1 holds the
    /// horizontal offset and adjustment 2 the vertical one, in both directions of the sync.
    /// </summary>
    public record RectangularCallout(float XOffsetFromCenter = 0, float YOffsetFromCenter = 0) : IShapeDefinitionInternal {
        /// <summary>
        /// Both interface members are implemented explicitly and forward to the internal methods,
        /// so code holding the interface and code holding the concrete type run the same logic.
        /// Every definition below follows this same pattern.
        /// </summary>
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes both offsets every time, even when they already match the shape; on the instance
        /// made by the factory this sets both adjustments to 0.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = XOffsetFromCenter;
            coreShape.Adjustments[2] = YOffsetFromCenter;
        }

        /// <summary>
        /// Starts from this and replaces one offset at a time. The result is this when both
        /// readings are close, a copy with one new offset when only one moved, and a copy with both
        /// when both moved. Example: stored (0, 0), and the shape reads 0.25 and 0. If IsCloseTo
        /// reports 0.25 as not close to 0, the first step gives (0.25, 0), and the second check
        /// leaves it as it is.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var other = this;
            var xOffset = coreShape.Adjustments[1];
            if (!xOffset.IsCloseTo(XOffsetFromCenter)) other = other with { XOffsetFromCenter = xOffset };

            var yOffset = coreShape.Adjustments[2];
            // Copies from other rather than this, so a horizontal change taken in the step above
            // survives into the result.
            if (!yOffset.IsCloseTo(YOffsetFromCenter)) other = other with { YOffsetFromCenter = yOffset };
            return other;
        }
    }
    /// <summary>
    /// Built for msoShapeActionButtonBackOrPrevious. Initialize leaves the core shape untouched,
    /// and Synchronize always returns this, so adjustment edits on such a shape never produce a new
    /// definition.
    /// </summary>
    public class ActionButtonBackorPrevious : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Holds nothing for the beginning button: both steps are no-ops, and the same object is
    /// returned however the shape is edited.
    /// </summary>
    public class ActionButtonBeginning : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The custom action button likewise carries no geometry values. Synchronize hands back the
    /// receiver unchanged.
    /// </summary>
    public class ActionButtonCustom : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The document action button has no stored values to push or pull.
    /// </summary>
    public class ActionButtonDocument : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Like the other action buttons, the end button writes no adjustments and reports no changes.
    /// </summary>
    public class ActionButtonEnd : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Built for msoShapeActionButtonForwardOrNext. It is stateless, so every instance behaves
    /// identically.
    /// </summary>
    public class ActionButtonForwardorNext : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The help button definition is empty apart from the interface forwarding.
    /// </summary>
    public class ActionButtonHelp : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The home button definition stores nothing, so Synchronize cannot detect any change on the
    /// shape.
    /// </summary>
    public class ActionButtonHome : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The information button definition is a no-op for both steps.
    /// </summary>
    public class ActionButtonInformation : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The movie button definition keeps no adjustments; Synchronize returns the same reference.
    /// </summary>
    public class ActionButtonMovie : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The return button definition writes nothing during Initialize and ignores the shape during
    /// Synchronize.
    /// </summary>
    public class ActionButtonReturn : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// The sound button definition is the last of the value-less action buttons.
    /// </summary>
    public class ActionButtonSound : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Arc carries no angles here, unlike Chord and Pie, so any adjustment the shape has stays
    /// outside this layer's view.
    /// </summary>
    public class Arc : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Balloon has no tracked values. Initialize does not alter the core shape.
    /// </summary>
    public class Balloon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// BentArrow keeps no adjustments, so Synchronize always answers with the same object.
    /// </summary>
    public class BentArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// BentUpArrow is stateless; both interface steps do nothing.
    /// </summary>
    public class BentUpArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Bevel does not record its bevel size. Whatever the shape holds is left alone and not read.
    /// </summary>
    public class Bevel : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// BlockArc, unlike Chord and Pie, tracks no angles.
    /// </summary>
    public class BlockArc : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Can stores nothing, so two Can instances behave the same in every call.
    /// </summary>
    public class Can : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// ChartPlus writes and reads no adjustments.
    /// </summary>
    public class ChartPlus : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// ChartStar is a no-op definition; Synchronize returns the receiver.
    /// </summary>
    public class ChartStar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// ChartX likewise holds no state.
    /// </summary>
    public class ChartX : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Holds one angle, in adjustment 1, as a primary-constructor parameter exposed through Angle.
    /// No code reassigns it, so an instance is fixed once it is built.
    /// </summary>
    public class Chevron(float angle) : IShapeDefinitionInternal {
        /// <summary>
        /// Chains to the primary constructor with 0, which is what the factory uses.
        /// </summary>
        internal Chevron() : this(0.0F) { }
        public float Angle => angle;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Overwrites adjustment 1 with the stored angle; for an instance made by the factory that
        /// is 0, whatever the shape held before.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = angle;
        
        /// <summary>
        /// Compares with exact float equality instead of IsCloseTo, so any difference, however
        /// small, yields a new Chevron. A NaN read back never equals itself, so it always yields a
        /// new instance. Example: stored 0 and the shape reads 0.3, which gives new Chevron(0.3);
        /// the shape reads 0, which gives this.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var updated = coreShape.Adjustments[1];
            return updated == angle ? this : new Chevron(updated);
        }
    }

    /// <summary>
    /// Keeps the start angle in adjustment 1 and the end angle in adjustment 2, exposed through
    /// StartAngle and EndAngle.
    /// </summary>
    public class Chord(float startAngle, float endAngle) : IShapeDefinitionInternal {
        internal Chord() : this(0.0F, 0.0F) { }
        public float EndAngle => endAngle;
        public float StartAngle => startAngle;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Always writes both angles, the start angle first.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = startAngle;
            coreShape.Adjustments[2] = endAngle;
        }

        /// <summary>
        /// Tolerance-based. If both readings are close to the stored angles, this comes back. If
        /// either one moved, a new Chord takes both exact readings, so a still-close angle is also
        /// replaced by its exact value. Example: stored (0, 90), and the shape reads 0.0001 and
        /// 120. If 120 is not close to 90, the result is Chord(0.0001, 120).
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var startAngle2 = coreShape.Adjustments[1];
            var endAngle2 = coreShape.Adjustments[2];
            return startAngle2.IsCloseTo(startAngle) && endAngle2.IsCloseTo(endAngle) ? this : new Chord(startAngle2, endAngle2);
        }
    }

    /// <summary>
    /// CircularArrow tracks none of its adjustments. Initialize and Synchronize leave the shape and
    /// the definition as they are.
    /// </summary>
    public class CircularArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// CloudCallout, unlike RectangularCallout, keeps no pointer offsets, so moving its pointer
    /// does not yield a new definition.
    /// </summary>
    public class CloudCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Cloud carries no values; both steps are empty.
    /// </summary>
    public class Cloud : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Stores a width and a height value. The constructor takes width first, but the shape holds
    /// height in adjustment 1 and width in adjustment 2.
    /// </summary>
    public class Corner : IShapeDefinitionInternal {
        /// <summary>
        /// Written to and read from adjustment 1.
        /// </summary>
        readonly float _heightAdjustment;
        /// <summary>
        /// Written to and read from adjustment 2.
        /// </summary>
        readonly float _widthAdjustment;

        /// <summary>
        /// The zero-valued instance the factory creates.
        /// </summary>
        internal Corner() : this(0.0F, 0.0F) { }

        internal Corner(float widthAdjustment, float heightAdjustment) {
            _widthAdjustment = widthAdjustment;
            _heightAdjustment = heightAdjustment;
        }
        public float HeightAdjustment => _heightAdjustment;
        public float WidthAdjustment => _widthAdjustment;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Example: Corner(10, 20) has width 10 and height 20, so this writes 20 to adjustment 1
        /// and 10 to adjustment 2.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _heightAdjustment;
            coreShape.Adjustments[2] = _widthAdjustment;
        }

        /// <summary>
        /// Reads in the same crossed layout that Initialize writes, and passes (width, height) to
        /// the constructor in its own order. A shape written by Initialize and left unchanged
        /// therefore comes back as this: adjustment 2 = 10 and adjustment 1 = 20 match width 10 and
        /// height 20. If either value is not close, both readings go into the new instance.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var widthAdjustment = coreShape.Adjustments[2];
            var heightAdjustment = coreShape.Adjustments[1];
            return widthAdjustment.IsCloseTo(_widthAdjustment) && heightAdjustment.IsCloseTo(_heightAdjustment) ? this : new Corner(widthAdjustment, heightAdjustment);
        }

    }

    /// <summary>
    /// CornerTabs stores nothing, unlike Corner, so its adjustments are neither pushed nor pulled.
    /// </summary>
    public class CornerTabs : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Cross keeps no values; Synchronize always returns the receiver.
    /// </summary>
    public class Cross : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Cube is stateless in this layer.
    /// </summary>
    public class Cube : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// CurvedDownArrow has no tracked adjustments.
    /// </summary>
    public class CurvedDownArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// CurvedDownRibbon writes nothing to the core shape.
    /// </summary>
    public class CurvedDownRibbon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// CurvedLeftArrow returns itself from Synchronize whatever the shape holds.
    /// </summary>
    public class CurvedLeftArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// CurvedRightArrow is a no-op definition.
    /// </summary>
    public class CurvedRightArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// CurvedUpArrow keeps no values.
    /// </summary>
    public class CurvedUpArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// CurvedUpRibbon, like CurvedDownRibbon, has empty Initialize and Synchronize steps.
    /// </summary>
    public class CurvedUpRibbon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Decagon holds no state, so every instance is interchangeable.
    /// </summary>
    public class Decagon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Holds one corner size in adjustment 1 and compares the value read back with IsCloseTo, so
    /// small drifts keep the same instance.
    /// </summary>
    public class DiagonalStripe : IShapeDefinitionInternal {
        readonly float _cornerSize;

        /// <summary>
        /// Zero-valued instance for the factory.
        /// </summary>
        internal DiagonalStripe() : this(0.0F) { }

        /// <summary>
        /// Internal, so outside the assembly this type comes only from the factory or from
        /// Synchronize.
        /// </summary>
        internal DiagonalStripe(float cornerSize) => _cornerSize = cornerSize;
        public float CornerSize => _cornerSize;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Overwrites adjustment 1; the factory's instance writes 0.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = _cornerSize;
        /// <summary>
        /// Returns this when the reading is close to the stored size, otherwise a new
        /// DiagonalStripe holding the exact reading.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var cornerSize2 = coreShape.Adjustments[1];
            return cornerSize2.IsCloseTo(_cornerSize) ? this : new DiagonalStripe(cornerSize2);
        }
    }

    /// <summary>
    /// Diamond does not read or write any adjustment.
    /// </summary>
    public class Diamond : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Dodecagon is empty beyond the interface forwarding.
    /// </summary>
    public class Dodecagon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Donut does not track its ring thickness here; both steps are no-ops.
    /// </summary>
    public class Donut : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// DoubleBrace keeps no values.
    /// </summary>
    public class DoubleBrace : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// DoubleBracket keeps no values either; Synchronize gives back the same reference.
    /// </summary>
    public class DoubleBracket : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// DoubleWave is stateless.
    /// </summary>
    public class DoubleWave : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// DownArrowCallout stores nothing.
    /// </summary>
    public class DownArrowCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// DownArrow has no tracked geometry.
    /// </summary>
    public class DownArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// DownRibbon writes no adjustments.
    /// </summary>
    public class DownRibbon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Explosion1 is a no-op definition.
    /// </summary>
    public class Explosion1 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Explosion2, like Explosion1, keeps nothing.
    /// </summary>
    public class Explosion2 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartAlternateProcess is the first of the flowchart definitions, none of which carry
    /// values. Each one ignores the core shape in both steps.
    /// </summary>
    public class FlowchartAlternateProcess : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartCard holds no state.
    /// </summary>
    public class FlowchartCard : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartCollate returns the receiver from Synchronize.
    /// </summary>
    public class FlowchartCollate : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartConnector writes nothing during Initialize.
    /// </summary>
    public class FlowchartConnector : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartData keeps no adjustments.
    /// </summary>
    public class FlowchartData : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartDecision is stateless.
    /// </summary>
    public class FlowchartDecision : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartDelay has empty sync steps.
    /// </summary>
    public class FlowchartDelay : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartDirectAccessStorage stores nothing.
    /// </summary>
    public class FlowchartDirectAccessStorage : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartDisplay tracks no values.
    /// </summary>
    public class FlowchartDisplay : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartDocument is a no-op definition.
    /// </summary>
    public class FlowchartDocument : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartExtract keeps no values.
    /// </summary>
    public class FlowchartExtract : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartInternalStorage holds nothing.
    /// </summary>
    public class FlowchartInternalStorage : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartMagneticDisk writes and reads nothing.
    /// </summary>
    public class FlowchartMagneticDisk : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartManualInput returns the same object from Synchronize.
    /// </summary>
    public class FlowchartManualInput : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartManualOperation is stateless.
    /// </summary>
    public class FlowchartManualOperation : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartMerge keeps no values.
    /// </summary>
    public class FlowchartMerge : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartMultidocument does not touch the core shape.
    /// </summary>
    public class FlowchartMultidocument : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartOfflineStorage stores nothing.
    /// </summary>
    public class FlowchartOfflineStorage : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartOffpageConnector has empty steps.
    /// </summary>
    public class FlowchartOffpageConnector : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartOr keeps no values.
    /// </summary>
    public class FlowchartOr : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartPredefinedProcess is a no-op definition.
    /// </summary>
    public class FlowchartPredefinedProcess : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartPreparation holds no state.
    /// </summary>
    public class FlowchartPreparation : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartProcess writes nothing to the shape.
    /// </summary>
    public class FlowchartProcess : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartPunchedTape returns itself from Synchronize.
    /// </summary>
    public class FlowchartPunchedTape : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartSequentialAccessStorage stores no adjustments.
    /// </summary>
    public class FlowchartSequentialAccessStorage : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartSort is stateless.
    /// </summary>
    public class FlowchartSort : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartStoredData keeps nothing.
    /// </summary>
    public class FlowchartStoredData : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartSummingJunction does not read the shape.
    /// </summary>
    public class FlowchartSummingJunction : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// FlowchartTerminator is the last flowchart definition, and empty like the rest.
    /// </summary>
    public class FlowchartTerminator : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Single value in adjustment 1, compared exactly, as Chevron does. The public parameterless
    /// constructor lets code outside the assembly create the zero-valued instance directly.
    /// </summary>
    public class FoldedCorner(float cornerFold) : IShapeDefinitionInternal {
        public FoldedCorner() : this(0.0F) { }
        public float CornerFold => cornerFold;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the fold value into adjustment 1 unconditionally.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = cornerFold;
        /// <summary>
        /// Exact comparison: the same fold returns this, and any other value, including NaN,
        /// returns a new FoldedCorner with that value.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var updated = coreShape.Adjustments[1];
            return updated == cornerFold ? this : new FoldedCorner(updated);
        }
    }

    /// <summary>
    /// One thickness value in adjustment 1, compared with IsCloseTo.
    /// </summary>
    public class Frame : IShapeDefinitionInternal {
        readonly float _frameThickness;

        /// <summary>
        /// Zero thickness, used by the factory.
        /// </summary>
        internal Frame() : this(0.0F) { }

        internal Frame(float frameThickness) => _frameThickness = frameThickness;
        public float FrameThickness => _frameThickness;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Pushes the thickness even when it is 0, so the factory's instance clears any thickness
        /// the shape had.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = _frameThickness;
        /// <summary>
        /// Close readings keep this; otherwise a new Frame holds the exact reading.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var frameThickness2 = coreShape.Adjustments[1];
            return frameThickness2.IsCloseTo(_frameThickness) ? this : new Frame(frameThickness2);
        }
    }

    /// <summary>
    /// GetShapeDefinition has no case that returns this type. Like the other value-less
    /// definitions, it neither writes nor reads the shape.
    /// </summary>
    public class FreeForm : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Funnel keeps no values.
    /// </summary>
    public class Funnel : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Gear6 holds nothing; both steps are no-ops.
    /// </summary>
    public class Gear6 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Gear9, like Gear6, tracks no adjustments.
    /// </summary>
    public class Gear9 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Keeps a left thickness in adjustment 1 and a top thickness in adjustment 2, compared with
    /// IsCloseTo.
    /// </summary>
    public class HalfFrame : IShapeDefinitionInternal {
        readonly float _leftFrameThickness;
        readonly float _topFrameThickness;

        /// <summary>
        /// Both thicknesses start at 0.
        /// </summary>
        internal HalfFrame() : this(0.0F, 0.0F) { }

        internal HalfFrame(float leftFrameThickness, float topFrameThickness) {
            _leftFrameThickness = leftFrameThickness;
            _topFrameThickness = topFrameThickness;
        }
        public float LeftFrameThickness => _leftFrameThickness;
        public float TopFrameThickness => _topFrameThickness;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes left before top, both every time.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _leftFrameThickness;
            coreShape.Adjustments[2] = _topFrameThickness;
        }

        /// <summary>
        /// Returns this only if both readings are close. A change in either gives a new HalfFrame
        /// carrying both exact readings.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var leftFrameThickness2 = coreShape.Adjustments[1];
            var topFrameThickness2 = coreShape.Adjustments[2];
            return leftFrameThickness2.IsCloseTo(_leftFrameThickness) && topFrameThickness2.IsCloseTo(_topFrameThickness) ? this : new HalfFrame(leftFrameThickness2, topFrameThickness2);
        }
    }

    /// <summary>
    /// Heart stores no values.
    /// </summary>
    public class Heart : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Heptagon is stateless.
    /// </summary>
    public class Heptagon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Hexagon tracks none of its adjustments.
    /// </summary>
    public class Hexagon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// HorizontalScroll writes nothing; VerticalScroll further down behaves the same.
    /// </summary>
    public class HorizontalScroll : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Top position in adjustment 1, compared exactly. Besides the constructors, the type offers
    /// Default and FromCoreShape as other ways to build an instance.
    /// </summary>
    public class IsoscelesTriangle(float topPosition) : IShapeDefinitionInternal {
        /// <summary>
        /// A computed property, so each read allocates a new instance; two reads are equal in value
        /// but never the same object.
        /// </summary>
        public static IsoscelesTriangle Default => new(0.5F);
        /// <summary>
        /// Builds a definition straight from adjustment 1 without comparing it to anything, so it
        /// always allocates, unlike Synchronize.
        /// </summary>
        internal static IShapeDefinitionInternal FromCoreShape(IShape coreShape) => new IsoscelesTriangle(coreShape.Adjustments[1]);
        /// <summary>
        /// The factory's path, which starts at 0 rather than Default's 0.5.
        /// </summary>
        internal IsoscelesTriangle() : this(0.0F) { }
        public float TopPosition => topPosition;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Overwrites adjustment 1 with the stored top position.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = topPosition;
        /// <summary>
        /// Exact equality: a reading of 0.5 against a stored 0.5 gives this, and a reading of
        /// 0.4999 gives new IsoscelesTriangle(0.4999).
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var topPosition2 = coreShape.Adjustments[1];
            return topPosition2 == topPosition ? this : new IsoscelesTriangle(topPosition2);
        }

    }

    /// <summary>
    /// LeftArrowCallout holds no values.
    /// </summary>
    public class LeftArrowCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftArrow keeps nothing; Synchronize returns the receiver.
    /// </summary>
    public class LeftArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftBrace is a no-op definition.
    /// </summary>
    public class LeftBrace : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftBracket stores no adjustments.
    /// </summary>
    public class LeftBracket : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftCircularArrow, like CircularArrow, tracks nothing.
    /// </summary>
    public class LeftCircularArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftRightArrowCallout is stateless.
    /// </summary>
    public class LeftRightArrowCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftRightArrow writes nothing to the shape.
    /// </summary>
    public class LeftRightArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftRightCircularArrow keeps no values.
    /// </summary>
    public class LeftRightCircularArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftRightRibbon holds no state.
    /// </summary>
    public class LeftRightRibbon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftRightUpArrow has empty steps.
    /// </summary>
    public class LeftRightUpArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LeftUpArrow stores nothing.
    /// </summary>
    public class LeftUpArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LightningBolt does not read or write adjustments.
    /// </summary>
    public class LightningBolt : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout1AccentBar is the first of sixteen line-callout definitions, none of which track
    /// pointer positions.
    /// </summary>
    public class LineCallout1AccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout1BorderandAccentBar keeps no values.
    /// </summary>
    public class LineCallout1BorderandAccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout1NoBorder is stateless.
    /// </summary>
    public class LineCallout1NoBorder : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout1 returns itself from Synchronize.
    /// </summary>
    public class LineCallout1 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout2AccentBar stores nothing.
    /// </summary>
    public class LineCallout2AccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout2BorderandAccentBar holds no state.
    /// </summary>
    public class LineCallout2BorderandAccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout2NoBorder writes no adjustments.
    /// </summary>
    public class LineCallout2NoBorder : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout2 is a no-op definition.
    /// </summary>
    public class LineCallout2 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout3AccentBar keeps no values.
    /// </summary>
    public class LineCallout3AccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout3BorderandAccentBar is stateless.
    /// </summary>
    public class LineCallout3BorderandAccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout3NoBorder does not read the shape.
    /// </summary>
    public class LineCallout3NoBorder : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout3 stores nothing.
    /// </summary>
    public class LineCallout3 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout4AccentBar keeps no values.
    /// </summary>
    public class LineCallout4AccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout4BorderandAccentBar holds no state.
    /// </summary>
    public class LineCallout4BorderandAccentBar : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout4NoBorder writes nothing.
    /// </summary>
    public class LineCallout4NoBorder : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineCallout4 is the last line-callout definition, and empty like the others.
    /// </summary>
    public class LineCallout4 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// LineInverse stores no values.
    /// </summary>
    public class LineInverse : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// MathDivide begins the six math-symbol definitions, none of which keep values.
    /// </summary>
    public class MathDivide : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// MathEqual is stateless.
    /// </summary>
    public class MathEqual : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// MathMinus writes nothing.
    /// </summary>
    public class MathMinus : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// MathMultiply keeps no adjustments.
    /// </summary>
    public class MathMultiply : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// MathNotEqual returns the receiver from Synchronize.
    /// </summary>
    public class MathNotEqual : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// MathPlus, last of the math symbols, is also empty.
    /// </summary>
    public class MathPlus : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Returned for msoShapeMixed. It does nothing, so a mixed selection passes through both steps
    /// without effect.
    /// </summary>
    public class Mixed : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Moon tracks no values.
    /// </summary>
    public class Moon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// NonIsoscelesTrapezoid, unlike Trapezoid, touches neither adjustment 1 nor Rotation.
    /// </summary>
    public class NonIsoscelesTrapezoid : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// NoSymbol stores nothing.
    /// </summary>
    public class NoSymbol : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// NotchedRightArrow is stateless.
    /// </summary>
    public class NotchedRightArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Returned for msoShapeNotPrimitive, and does nothing in either step.
    /// </summary>
    public class NotPrimitive : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Octagon keeps no values.
    /// </summary>
    public class Octagon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// OvalCallout, unlike RectangularCallout, keeps no offsets.
    /// </summary>
    public class OvalCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Oval writes and reads nothing.
    /// </summary>
    public class Oval : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Single skew value in adjustment 1, compared exactly.
    /// </summary>
    public class Parallelogram(float skew) : IShapeDefinitionInternal {
        internal Parallelogram() : this(0.0F) { }
        public float Skew => skew;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Pushes the stored skew, so the factory's instance writes 0.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = skew;
        /// <summary>
        /// An equal reading keeps this; any other reading, including NaN, gives a new
        /// Parallelogram.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var skew2 = coreShape.Adjustments[1];
            return skew2 == skew ? this : new Parallelogram(skew2);
        }
    }

    /// <summary>
    /// Single angle in adjustment 1, compared exactly. RegularPentagon further down stores nothing.
    /// </summary>
    public class Pentagon(float angle) : IShapeDefinitionInternal {
        internal Pentagon() : this(0.0F) { }
        public float Angle => angle;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the angle unconditionally.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = angle;
        /// <summary>
        /// Returns this on an exact match, otherwise a new Pentagon with the reading.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var updated = coreShape.Adjustments[1];
            return updated == angle ? this : new Pentagon(updated);
        }
    }

    /// <summary>
    /// Same layout as Chord: start angle in adjustment 1, end angle in adjustment 2, both compared
    /// with IsCloseTo.
    /// </summary>
    public class Pie(float startAngle, float endAngle) : IShapeDefinitionInternal {
        internal Pie() : this(0.0F, 0.0F) { }
        public float EndAngle => endAngle;
        public float StartAngle => startAngle;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the start angle, then the end angle.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = startAngle;
            coreShape.Adjustments[2] = endAngle;
        }
        /// <summary>
        /// Both readings must be close to keep this. Otherwise a new Pie takes both exact readings,
        /// even the one that had not moved.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var startAngle2 = coreShape.Adjustments[1];
            var endAngle2 = coreShape.Adjustments[2];
            return startAngle2.IsCloseTo(startAngle) && endAngle2.IsCloseTo(endAngle) ? this : new Pie(startAngle2, endAngle2);
        }
    }

    /// <summary>
    /// PieWedge stores no angles, unlike Pie.
    /// </summary>
    public class PieWedge : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Plaque keeps no values.
    /// </summary>
    public class Plaque : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PlaqueTabs is stateless.
    /// </summary>
    public class PlaqueTabs : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar10 is one of the ten star definitions, none of which track an inner radius or any
    /// other adjustment.
    /// </summary>
    public class PointStar10 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar12 holds nothing.
    /// </summary>
    public class PointStar12 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar16 writes nothing.
    /// </summary>
    public class PointStar16 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar24 keeps no values.
    /// </summary>
    public class PointStar24 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar32 returns the receiver from Synchronize.
    /// </summary>
    public class PointStar32 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar4 is stateless.
    /// </summary>
    public class PointStar4 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar5 stores nothing.
    /// </summary>
    public class PointStar5 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar6 has empty steps.
    /// </summary>
    public class PointStar6 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar7 keeps no adjustments.
    /// </summary>
    public class PointStar7 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// PointStar8, last of the stars, is also empty.
    /// </summary>
    public class PointStar8 : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// QuadArrowCallout stores nothing.
    /// </summary>
    public class QuadArrowCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// QuadArrow keeps no values.
    /// </summary>
    public class QuadArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Rectangle has no adjustments to carry, so both steps do nothing.
    /// </summary>
    public class Rectangle : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// RegularPentagon, unlike Pentagon, stores no angle.
    /// </summary>
    public class RegularPentagon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// RightArrowCallout is stateless.
    /// </summary>
    public class RightArrowCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// RightArrow keeps no values.
    /// </summary>
    public class RightArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// RightBrace writes nothing.
    /// </summary>
    public class RightBrace : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// RightBracket stores nothing.
    /// </summary>
    public class RightBracket : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// RightTriangle keeps no adjustments.
    /// </summary>
    public class RightTriangle : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// One radius in adjustment 1, compared exactly.
    /// </summary>
    public class Round1Rectangle(float radius) : IShapeDefinitionInternal {
        internal Round1Rectangle() : this(0.0F) { }
        public float Radius => radius;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the stored radius over whatever the shape held.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = radius;
        /// <summary>
        /// Exact match returns this; otherwise a new Round1Rectangle with the reading.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var updated = coreShape.Adjustments[1];
            return updated == radius ? this : new Round1Rectangle(updated);
        }
    }

    /// <summary>
    /// Two radii compared exactly. The constructor takes the NWSE radius first, and that radius
    /// sits in adjustment 1, with the NESW radius in adjustment 2.
    /// </summary>
    public class Round2DiagRectangle : IShapeDefinitionInternal {
        readonly float _radiusNESW;
        readonly float _radiusNWSE;

        internal Round2DiagRectangle() : this(0.0F, 0.0F) { }

        internal Round2DiagRectangle(float radiusNWSE, float radiusNESW) {
            _radiusNWSE = radiusNWSE;
            _radiusNESW = radiusNESW;
        }
        public float RadiusNESW => _radiusNESW;
        public float RadiusNWSE => _radiusNWSE;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the NWSE radius first, then the NESW radius.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _radiusNWSE;
            coreShape.Adjustments[2] = _radiusNESW;
        }
        /// <summary>
        /// Both readings must equal the stored values exactly to return this. Example: stored (0.1,
        /// 0.2), and the shape reads 0.1 and 0.25, which gives Round2DiagRectangle(0.1, 0.25).
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var radiusNWSE2 = coreShape.Adjustments[1];
            var radiusNESW2 = coreShape.Adjustments[2];
            return radiusNWSE2 == _radiusNWSE && radiusNESW2 == _radiusNESW ? this : new Round2DiagRectangle(radiusNWSE2, radiusNESW2);
        }
    }

    /// <summary>
    /// Top radius in adjustment 1, bottom radius in adjustment 2, both compared exactly.
    /// </summary>
    public class Round2SameRectangle : IShapeDefinitionInternal {
        readonly float _radiusBottom;
        readonly float _radiusTop;

        internal Round2SameRectangle() : this(0.0F, 0.0F) { }

        internal Round2SameRectangle(float radiusTop, float radiusBottom) {
            _radiusTop = radiusTop;
            _radiusBottom = radiusBottom;
        }

        public float RadiusBottom => _radiusBottom;
        public float RadiusTop => _radiusTop;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Always writes both radii, top first.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _radiusTop;
            coreShape.Adjustments[2] = _radiusBottom;
        }
        /// <summary>
        /// Either radius differing by any amount produces a new instance carrying both readings.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var radiusTop2 = coreShape.Adjustments[1];
            var radiusBottom2 = coreShape.Adjustments[2];
            return radiusTop2 == _radiusTop && radiusBottom2 == _radiusBottom ? this : new Round2SameRectangle(radiusTop2, radiusBottom2);
        }
    }

    /// <summary>
    /// One radius in adjustment 1, compared exactly, as in Round1Rectangle.
    /// </summary>
    public class RoundedRectangle(float radius) : IShapeDefinitionInternal {
        internal RoundedRectangle() : this(0.0F) { }
        public float Radius => radius;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the radius unconditionally.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = radius;
        /// <summary>
        /// Equal reading returns this; otherwise a new RoundedRectangle.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var updated = coreShape.Adjustments[1];
            return updated == radius ? this : new RoundedRectangle(updated);
        }
    }

    /// <summary>
    /// RoundedRectangularCallout, unlike RectangularCallout, keeps no offsets; both steps do
    /// nothing.
    /// </summary>
    public class RoundedRectangularCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// SmileyFace tracks nothing, not even its mouth curve.
    /// </summary>
    public class SmileyFace : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// One corner size in adjustment 1, compared exactly, unlike DiagonalStripe, which uses
    /// IsCloseTo for the same kind of value.
    /// </summary>
    public class Snip1Rectangle : IShapeDefinitionInternal {
        readonly float _cornerSize;

        internal Snip1Rectangle() : this(0.0F) { }

        internal Snip1Rectangle(float cornerSize) => _cornerSize = cornerSize;
        public float CornerSize => _cornerSize;

        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the corner size unconditionally.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = _cornerSize;
        /// <summary>
        /// An exact match returns this; any other value gives a new Snip1Rectangle.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var updated = coreShape.Adjustments[1];
            return updated == _cornerSize ? this : new Snip1Rectangle(updated);
        }
    }

    /// <summary>
    /// Two corner sizes compared exactly. The NWSE size goes in adjustment 1 and the NESW size in
    /// adjustment 2, matching the constructor's order.
    /// </summary>
    public class Snip2DiagRectangle : IShapeDefinitionInternal {
        /// <summary>
        /// Read from and written to adjustment 2.
        /// </summary>
        readonly float _cornerSizeNESW;
        readonly float _cornerSizeNWSE;    // adj val 1

        internal Snip2DiagRectangle() : this(0.0F, 0.0F) { }

        internal Snip2DiagRectangle(float cornerSizeNWSE, float cornerSizeNESW) {
            _cornerSizeNWSE = cornerSizeNWSE;
            _cornerSizeNESW = cornerSizeNESW;
        }
        public float CornerSizeNESW => _cornerSizeNESW;
        public float CornerSizeNWSE => _cornerSizeNWSE;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes the NWSE size before the NESW size.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _cornerSizeNWSE;
            coreShape.Adjustments[2] = _cornerSizeNESW;
        }
        /// <summary>
        /// Returns this only when both readings match exactly; otherwise a new instance carries
        /// both.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var cornerSizeNWSE = coreShape.Adjustments[1];
            var cornerSizeNESW = coreShape.Adjustments[2];
            return cornerSizeNWSE == _cornerSizeNWSE && cornerSizeNESW == _cornerSizeNESW ? this : new Snip2DiagRectangle(cornerSizeNWSE, cornerSizeNESW);
        }
    }

    /// <summary>
    /// Top corner size in adjustment 1, bottom corner size in adjustment 2, compared exactly.
    /// </summary>
    public class Snip2SameRectangle : IShapeDefinitionInternal {
        readonly float _cornerSizeBottom;
        readonly float _cornerSizeTop;

        internal Snip2SameRectangle() : this(0.0F, 0.0F) { }

        internal Snip2SameRectangle(float cornerSizeTop, float cornerSizeBottom) {
            _cornerSizeTop = cornerSizeTop;
            _cornerSizeBottom = cornerSizeBottom;
        }

        public float CornerSizeBottom => _cornerSizeBottom;
        public float CornerSizeTop => _cornerSizeTop;

        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes top, then bottom, every time.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _cornerSizeTop;
            coreShape.Adjustments[2] = _cornerSizeBottom;
        }

        /// <summary>
        /// A mismatch on either side yields a new Snip2SameRectangle holding both readings.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var cornerSizeTop = coreShape.Adjustments[1];
            var cornerSizeBottom = coreShape.Adjustments[2];
            return cornerSizeTop == _cornerSizeTop && cornerSizeBottom == _cornerSizeBottom ? this : new Snip2SameRectangle(cornerSizeTop, cornerSizeBottom);
        }
    }

    /// <summary>
    /// Left corner size in adjustment 1, right corner size in adjustment 2, compared exactly.
    /// </summary>
    public class SnipRoundRectangle : IShapeDefinitionInternal {
        readonly float _cornerSizeLeft;
        readonly float _cornerSizeRight;

        internal SnipRoundRectangle() : this(0.0F, 0.0F) { }

        internal SnipRoundRectangle(float cornerSizeLeft, float cornerSizeRight) {
            _cornerSizeLeft = cornerSizeLeft;
            _cornerSizeRight = cornerSizeRight;
        }
        public float CornerSizeLeft => _cornerSizeLeft;
        public float CornerSizeRight => _cornerSizeRight;

        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);

        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Writes left before right.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _cornerSizeLeft;
            coreShape.Adjustments[2] = _cornerSizeRight;
        }

        /// <summary>
        /// Both must match exactly to keep this. Example: stored (0, 0), and the shape reads 0 and
        /// 0.15, which gives SnipRoundRectangle(0, 0.15).
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var cornerSizeLeft = coreShape.Adjustments[1];
            var cornerSizeRight = coreShape.Adjustments[2];
            return cornerSizeLeft == _cornerSizeLeft && cornerSizeRight == _cornerSizeRight ? this : new SnipRoundRectangle(cornerSizeLeft, cornerSizeRight);
        }
    }

    /// <summary>
    /// SquareTabs keeps no values.
    /// </summary>
    public class SquareTabs : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// StripedRightArrow is stateless.
    /// </summary>
    public class StripedRightArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Sun stores nothing.
    /// </summary>
    public class Sun : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }

        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// SwooshArrow writes and reads nothing.
    /// </summary>
    public class SwooshArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Tail length in adjustment 1, compared with IsCloseTo.
    /// </summary>
    public class Tear : IShapeDefinitionInternal {
        readonly float _tailLength;

        internal Tear() : this(0.0F) { }

        /// <summary>
        /// Internal, so outside code gets a Tear only from the factory or from Synchronize.
        /// </summary>
        internal Tear(float tailLength) => _tailLength = tailLength;
        public float TailLength => _tailLength;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        /// <summary>
        /// Overwrites adjustment 1 with the stored tail length.
        /// </summary>
        internal void Initialize(IShape coreShape) => coreShape.Adjustments[1] = _tailLength;
        /// <summary>
        /// A close reading returns this; otherwise a new Tear holds the exact reading.
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var tailLength2 = coreShape.Adjustments[1];
            return tailLength2.IsCloseTo(_tailLength) ? this : new Tear(tailLength2);
        }
    }

    /// <summary>
    /// The only definition that also drives the shape's Rotation property, not just an adjustment.
    /// Skew sits in adjustment 1.
    /// </summary>
    public class Trapezoid : IShapeDefinitionInternal {
        readonly float _rotation;
        readonly float _skew;

        /// <summary>
        /// Empty body, so both fields stay at 0.
        /// </summary>
        internal Trapezoid() { }

        /// <summary>
        /// Public, so outside code can build a trapezoid with a chosen skew and rotation, while the
        /// zero-valued constructor stays internal.
        /// </summary>
        public Trapezoid(float skew, float rotation) {
            _skew = skew;
            _rotation = rotation;
        }

        public float Rotation => _rotation;
        public float Skew => _skew;
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);

        /// <summary>
        /// Writes skew, then rotation. For the factory's instance this sets adjustment 1 to 0 and
        /// resets the rotation to 0, replacing whatever rotation the shape had.
        /// </summary>
        internal void Initialize(IShape coreShape) {
            coreShape.Adjustments[1] = _skew;
            coreShape.Rotation = _rotation;
        }

        /// <summary>
        /// Compares both values exactly. A change in rotation alone is enough to produce a new
        /// Trapezoid, which also carries the current skew. Example: stored (0.2, 0), and the shape
        /// reads skew 0.2 and rotation 45, which gives new Trapezoid(0.2, 45).
        /// </summary>
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) {
            var skew = coreShape.Adjustments[1];
            var rotation = coreShape.Rotation;
            return skew == _skew && rotation == _rotation ? this : new Trapezoid(skew, rotation);
        }
    }

    /// <summary>
    /// Returned for msoShapeUndefined; it does nothing in either step.
    /// </summary>
    public class Undefined : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// UpArrowCallout keeps no values.
    /// </summary>
    public class UpArrowCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// UpArrow stores nothing.
    /// </summary>
    public class UpArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// UpDownArrowCallout is stateless.
    /// </summary>
    public class UpDownArrowCallout : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// UpDownArrow writes nothing.
    /// </summary>
    public class UpDownArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// UpRibbon keeps no adjustments.
    /// </summary>
    public class UpRibbon : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// UTurnArrow returns the receiver from Synchronize.
    /// </summary>
    public class UTurnArrow : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// VerticalScroll, like HorizontalScroll, tracks nothing.
    /// </summary>
    public class VerticalScroll : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }

    /// <summary>
    /// Wave, the last definition, carries no values; both steps leave the shape and the definition
    /// as they are.
    /// </summary>
    public class Wave : IShapeDefinitionInternal {
        void IShapeDefinitionInternal.Initialize(IShape coreShape) => Initialize(coreShape);
        IShapeDefinitionInternal IShapeDefinitionInternal.Synchronize(IShape coreShape) => Synchronize(coreShape);
        internal void Initialize(IShape coreShape) { }
        internal IShapeDefinitionInternal Synchronize(IShape coreShape) => this;
    }
}
