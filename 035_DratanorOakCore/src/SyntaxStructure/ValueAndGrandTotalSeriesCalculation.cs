using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A calculation which creates a string comprising of the series value and its percentage of the grand total,
/// separated by a line break. The second item is wrapped in parenthesis.
/// </summary>
public class ValueAndGrandTotalSeriesCalculation : ILabelCalculation
{
    /// <summary>
    /// Specifies an order where the value is the first item in the return string; created with <c>PrintValueFirst</c> as <c>true</c>.
    /// </summary>
    public static ValueAndGrandTotalSeriesCalculation ValueFirst => new(true);

    /// <summary>
    /// Specifies an order where the percentage of the grand total is the first item in the return string; created with <c>PrintValueFirst</c> as <c>false</c>.
    /// </summary>
    public static ValueAndGrandTotalSeriesCalculation GrandTotalFirst = new(false);

    /// <summary>
    /// The constructor is private, so instances come only from ValueFirst and GrandTotalFirst.
    /// </summary>
    private ValueAndGrandTotalSeriesCalculation(bool valueFirst) => PrintValueFirst = valueFirst;

    /// <summary>
    /// Determines the order of the returned string.
    /// </summary>
    public bool PrintValueFirst { get; }

    /// <inheritdoc />
    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // The cache is optional. Without it the grand total is null, and the label comes out
        // empty.
        NumberRun? grandTotal = ambientContext.NumberRunCache?.GetGrandTotal(path, ambientContext, properties, calculations);

        NumberRun? content = LabelCalculationModule.CalculateSeriesValue(path, ambientContext, properties, calculations);

        // Both parts are needed to build the label. If either is missing, nothing is shown, rather
        // than showing only half of it.
        if (grandTotal is null || content is null)
        {
            return Text.Empty;
        }

        IInline percentContent = LabelCalculationModule.CreatePercentRun(content, grandTotal);

        // Whichever item comes second is the one wrapped in parentheses, so the layout is the same
        // in both orders.
        return PrintValueFirst ?
            Text.FromInlines([content, new LineBreak(), new TextRun("("), percentContent, new TextRun(")")]) :
            Text.FromInlines([percentContent, new LineBreak(), new TextRun("("), content, new TextRun(")")]);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj) => obj is ValueAndGrandTotalSeriesCalculation other &&
               PrintValueFirst == other.PrintValueFirst;

    /// <inheritdoc/>
    public override int GetHashCode() => PrintValueFirst ? 1 : 0;

    /// <summary>
    /// A serializer for the <see cref="ValueAndGrandTotalSeriesCalculation"/> type.
    /// </summary>
    public class Serializer : CompositeSerializer<ValueAndGrandTotalSeriesCalculation>
    {
        /// <inheritdoc/>
        protected override void Configure()
        {
            SkipConstructor = true;

            // PrintValueFirst is the only state, so it is the only member that gets serialized.
            RegisterMember<bool>(0, nameof(PrintValueFirst));
        }
    }
}
