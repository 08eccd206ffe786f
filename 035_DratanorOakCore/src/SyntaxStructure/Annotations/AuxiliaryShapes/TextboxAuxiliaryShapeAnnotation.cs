    /*
     * Describes a textbox auxiliary shape annotation. Shape type, filter domain and filled state
     * are fixed, and the data pointer wraps the text content.
     */
    using Dratanor.Data.Infrastructure;
    using Dratanor.Oak.Core.Filtering;
    using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
    using Dratanor.Oak.Core.PlotRendering;
    using Dratanor.Oak.Core.Plotting;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;

    namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

    public sealed record TextboxAuxiliaryShapeAnnotation(IAuxiliaryShapeInteractionPoint Position, AuxiliaryShapeKey Key, ChartDirection ChartDirection, ISyntaxNodeProducer Producer, Text Content, IAuxiliaryShapeSizeMode SizeMode, RenderPosition RenderPosition) : IAuxiliaryShapeTextContentSyntaxAnnotation
    {
        public AuxiliaryShapeType ShapeType => AuxiliaryShapeType.Textbox;
        public FilterDomain Domain => FilterDomain.Graphics;
        /// <summary>
        /// Unlike the computed members above, this value is set once at construction and cannot be
        /// changed afterwards.
        /// </summary>
        public bool IsFilled { get; } = true;

        /// <summary>
        /// Each read builds a new pointer around the current Content.
        /// </summary>
        public IDataPointer DataPointer => new ConcreteDataPointer(Content);
    }
