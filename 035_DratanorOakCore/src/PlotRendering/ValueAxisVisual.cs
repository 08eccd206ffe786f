/*
 * Holds a value axis's identifier, style, number label template, title and axis breaks as a record
 * with init-only properties. The explicit constructor and Deconstruct take and return the five
 * values in the same order, so positional construction and deconstruction mirror each other.
 * ZOrder is read from Style on each access rather than stored.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Represents a visual for a value axis.
    /// </summary>
    public sealed record ValueAxisVisual : IValueAxisVisual
    {
        /// <summary>
        /// Parameter names match the property names, so each assignment below needs this. to tell
        /// the property from the parameter. Deconstruct follows the same order.
        /// </summary>
        public ValueAxisVisual(SyntaxNodeIdentifier Identifier, ValueAxisStyle Style, ChartLabelNumberTemplate LabelTemplate, ChartLabel AxisTitle, ImmutableArray<AxisBreakVisual> AxisBreaks)
        {
            this.Identifier = Identifier;
            this.Style = Style;
            this.LabelTemplate = LabelTemplate;
            this.AxisTitle = AxisTitle;
            this.AxisBreaks = AxisBreaks;
        }

        /// <inheritdoc />
        public SyntaxNodeIdentifier Identifier { get; init; }
        
        /// <inheritdoc />
        public ValueAxisStyle Style { get; init; }
        
        /// <inheritdoc />
        public ChartLabelNumberTemplate LabelTemplate { get; init; }

        /// <inheritdoc />
        public ChartLabel AxisTitle { get; init; }

        /// <inheritdoc />
        public ImmutableArray<AxisBreakVisual> AxisBreaks { get; init; }

        /// <inheritdoc />
        public int ZOrder => Style.ZOrder;

        /// <summary>
        /// Deconstructs the visual into its components.
        /// </summary>
        public void Deconstruct(out SyntaxNodeIdentifier Identifier, out ValueAxisStyle Style, out ChartLabelNumberTemplate LabelTemplate, out ChartLabel AxisTitle, out ImmutableArray<AxisBreakVisual> AxisBreaks)
        {
            Identifier = this.Identifier;
            Style = this.Style;
            LabelTemplate = this.LabelTemplate;
            AxisTitle = this.AxisTitle;
            AxisBreaks = this.AxisBreaks;
        }
    }
}
