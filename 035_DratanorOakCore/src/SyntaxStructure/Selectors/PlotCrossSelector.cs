/*
 * Matches a node whose own annotation is a plot cross with a given plot definition key, plot kind
 * and value axis key. Because this is a record, two selectors holding the same three values are
 * equal.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that selects an plot cross for the specific plot definition and <see cref="PlotKind"/>.
/// </summary>
public sealed record PlotCrossSelector
    : ISyntaxNodeSelector
{
    public PlotCrossSelector(
        PlotDefinitionKey PlotDefinitionKey, 
        PlotKind PlotKind, 
        ValueAxisKey? ValueAxisKey)
    {
        this.PlotDefinitionKey = PlotDefinitionKey;
        this.PlotKind = PlotKind;
        this.ValueAxisKey = ValueAxisKey;
    }

    public PlotDefinitionKey PlotDefinitionKey { get; init; }
    public PlotKind PlotKind { get; init; }
    /// <summary>
    /// A null value axis key is allowed.
    /// </summary>
    public ValueAxisKey? ValueAxisKey { get; init; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is PlotCrossAnnotation annotation &&
            annotation.PlotDefinitionKey == this.PlotDefinitionKey &&
            annotation.PlotKind == this.PlotKind)
        {
            // The keys are compared with ==, so a null key on both sides counts as a match.
            return annotation.ValueAxisKey == this.ValueAxisKey;
        }
        return false;
    }

    /// <summary>
    /// Unpacks the selector into key, kind and axis, in the same order as the constructor.
    /// </summary>
    public void Deconstruct(
        out PlotDefinitionKey PlotDefinitionKey,
        out PlotKind PlotKind,
        out ValueAxisKey? ValueAxisKey)
    {
        PlotDefinitionKey = this.PlotDefinitionKey;
        PlotKind = this.PlotKind;
        ValueAxisKey = this.ValueAxisKey;
    }
}
