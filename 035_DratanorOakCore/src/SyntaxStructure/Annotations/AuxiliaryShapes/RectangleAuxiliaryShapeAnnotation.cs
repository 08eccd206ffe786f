    /*
     * Describes a rectangle auxiliary shape as an immutable record whose positional members hold
     * position, key, direction, producer, text, size mode and render position. Its shape type and
     * graphics filter domain are fixed.
     */
    using Dratanor.Data.Infrastructure;
    using Dratanor.Oak.Core.Filtering;
    using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
    using Dratanor.Oak.Core.PlotRendering;
    using Dratanor.Oak.Core.Plotting;

    namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

    /// <summary>
    /// The node of a rectangle auxiliary shape; it carries the same members as a textbox.
    /// </summary>
    public sealed record RectangleAuxiliaryShapeAnnotation(IAuxiliaryShapeInteractionPoint Position, AuxiliaryShapeKey Key, ChartDirection ChartDirection, ISyntaxNodeProducer Producer, Text Content, IAuxiliaryShapeSizeMode SizeMode, RenderPosition RenderPosition) : IAuxiliaryShapeTextContentSyntaxAnnotation
    {
        public AuxiliaryShapeType ShapeType => AuxiliaryShapeType.Rectangle;
        public FilterDomain Domain => FilterDomain.Graphics;
        /// <summary>
        /// Set once to true with no setter, so every instance, including copies made with a with
        /// expression, reports filled.
        /// </summary>
        public bool IsFilled { get; } = true;

        /// <summary>
        /// A new pointer around Content is built on each read, so two reads return separate
        /// objects.
        /// </summary>
        public IDataPointer DataPointer => new ConcreteDataPointer(Content);
    }
