/*
 * Immutable record asking to show or hide labels on a target within one plot definition; record
 * equality compares all three values.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.WebApi.Models;
using Oa = Dratanor.Analytics;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetLabelVisibilityCommand(
    bool LabelVisible,
    IStaticCustomizationTarget Target,
    PlotDefinitionKey PlotDefinitionKey);
