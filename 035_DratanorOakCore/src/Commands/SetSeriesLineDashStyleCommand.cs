/*
 * Record carrying dash style, target and key; no null checks, and equality is by value.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetSeriesLineDashStyleCommand
(
    Line DashStyle,
    IStaticCustomizationTarget Target,
    PlotDefinitionKey PlotDefinitionKey
)
{
}
