/*
 * Immutable record describing a level-difference auxiliary between two interaction targets, with a
 * chart direction and a placement; record equality compares every positional value.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record LevelDifferenceAuxiliaryAnnotation(
    ISyntaxNodeProducer Producer,
    ModifierAuxiliaryKey AuxiliaryKey,
    IInteractionTarget From,
    IInteractionTarget To,
    ChartDirection ChartDirection,
    ILevelDifferencePlacement Placement) : 
        IAuxiliarySyntaxAnnotation
{
    public AuxiliaryType AuxiliaryType => AuxiliaryType.LevelDifference;

    /// <summary>
    /// The flags are combined, so the annotation is tagged for both the graphics and the text
    /// domains.
    /// </summary>
    public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;

    public bool IsFilled { get; } = false;
}
