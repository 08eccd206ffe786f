    using Dratanor.Oak.Core.Filtering;
    using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
    using Dratanor.Oak.Core.PlotRendering;
    using Dratanor.Oak.Core.PlotRendering.Modules;
    using Dratanor.Oak.Core.Plotting;

    namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

    /// <summary>
    /// The node of an arrow auxiliary shape: a line between two interaction points, with a cap at each end. It holds no
    /// text and is not filled; its stroke is styled through the border properties.
    /// </summary>
    public sealed record ArrowAuxiliaryShapeAnnotation(IAuxiliaryShapeInteractionPoint FromPoint, IAuxiliaryShapeInteractionPoint ToPoint, CapStyle StartCap, CapStyle EndCap, AuxiliaryShapeKey Key, ChartDirection ChartDirection, ISyntaxNodeProducer Producer, RenderPosition RenderPosition) : IAuxiliaryShapeSyntaxAnnotation
    {
        public AuxiliaryShapeType ShapeType => AuxiliaryShapeType.Arrow;
        public FilterDomain Domain => FilterDomain.Graphics;
        public bool IsFilled => false;
    }
