    using Dratanor.Data.Infrastructure;
    using Dratanor.Oak.Core.Filtering;
    using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
    using Dratanor.Oak.Core.PlotRendering;
    using Dratanor.Oak.Core.Plotting;

    namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

    /// <summary>
    /// The node of a counter auxiliary shape: a filled circle around its number, centred on an interaction point. Its
    /// label and text flow children inherit the content through the data pointer.
    /// </summary>
    public sealed record CounterAuxiliaryShapeAnnotation(IAuxiliaryShapeInteractionPoint CenterPoint, AuxiliaryShapeKey Key, Text Content, ChartDirection ChartDirection, ISyntaxNodeProducer Producer, RenderPosition RenderPosition, uint InsertionNumber) : IAuxiliaryShapeSyntaxAnnotation, IDataContainer
    {
        public AuxiliaryShapeType ShapeType => AuxiliaryShapeType.Counter;
        public FilterDomain Domain => FilterDomain.Graphics;
        public bool IsFilled => true;

        public IDataPointer DataPointer => new ConcreteDataPointer(Content);
    }
