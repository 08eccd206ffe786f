using System.Collections.Immutable;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Record of the label magnitude for one plot, keyed by plot definition and page object; the
/// integer magnitude is not range-checked here.
/// </summary>
public sealed record SetLabelMagnitudeCommand(int Magnitude, PlotDefinitionKey PlotDefinitionKey, PageObjectKey PageObjectKey, ImmutableArray<IStaticCustomizationTarget> Targets)
{
    /// <summary>
    /// Accepts targets inline through params; passing no targets gives an empty array.
    /// </summary>
    public static SetLabelMagnitudeCommand Create(int magnitude, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, params ImmutableArray<IStaticCustomizationTarget> target)
    {
        return new SetLabelMagnitudeCommand(magnitude, plotDefinitionKey, pageObjectKey, target);
    }
}

/// <summary>
/// Scoped handler registration, gated on the EditFormatting licence capability, with progress shown
/// and usage tracked.
/// </summary>
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelMagnitudeCommand, ICommandContext>), false, "CommandHandlers", null)]
[TrackMetric("{D0E9E012-1935-48D4-8E8B-F9A3EDC5F43A}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[VisualizeProgress]
public sealed class SetLabelMagnitudeCommandHandler(
    IResultInspector resultInspector,
    IResultInspection resultInspection) : ICommandHandler<SetLabelMagnitudeCommand, ICommandContext>
{
    private readonly IResultInspection _resultInspection = resultInspection;
    private readonly IResultInspector _resultInspector = resultInspector;
}
