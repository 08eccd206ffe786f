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
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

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

    /// <summary>
    /// The format the first targeted label shows now; null when no label of the page object is
    /// targeted or its format is not a composite one.
    /// </summary>
    private CompositeNumberFormat? FindCurrentNumberFormat(SetLabelMagnitudeCommand command)
    {
        var package = _resultInspector.FindPackage(command.PageObjectKey);
        if (package == null)
        {
            return null;
        }

        var resolver = new SyntaxPropertyResolver(package.Properties, package.AmbientContext, package.Calculations);
        var selectors = command.Targets.Select(x => x.GetSelector()).ToImmutableArray();
        var label = package.SyntaxTree.FlattenToPaths()
            .FirstOrDefault(path => selectors.Any(x => x.Accepts(path, package.AmbientContext, resolver)));

        return label == null
            ? null
            : resolver.ResolveValue<INumberFormat, NumberFormatProperty>(label) switch
            {
                ProxyNumberFormat { NumberFormat: CompositeNumberFormat composite } => composite,
                _ => null
            };
    }

    /// <summary>
    /// The section at the new magnitude; as the blended number format does it, magnitude 2 shows a percent sign and
    /// leaving it drops the sign.
    /// </summary>
    private static NumberFormatSection DictateMagnitude(NumberFormatSection section, int magnitude)
    {
        var segments = section.Segments;
        if (section.Scale == 2)
        {
            segments = segments.RemoveAll(x => x is NumberFormatPercentSegment);
        }

        if (magnitude == 2)
        {
            segments = segments.Add(new NumberFormatPercentSegment());
        }

        return new NumberFormatSection(segments, magnitude, section.UseThousandSeperator);
    }

    /// <summary>
    /// The labels keep their current format at the new magnitude, set as the number format handler sets a chosen
    /// format (the value axis tick is widened where the labels need it).
    /// </summary>
    public void Execute(SetLabelMagnitudeCommand command, ICommandContext ctx)
    {
        var numberFormat = FindCurrentNumberFormat(command);
        if (numberFormat == null)
        {
            return;
        }

        var newFormat = new CompositeNumberFormat(
            DictateMagnitude(numberFormat.PositiveFormat, command.Magnitude),
            DictateMagnitude(numberFormat.NegativeFormat, command.Magnitude),
            numberFormat.ZeroFormat == null ? null : DictateMagnitude(numberFormat.ZeroFormat, command.Magnitude),
            numberFormat.LocalizationInfo);
        ctx.Run(new SetLabelNumberFormatValueAdjustValueAxisProcess(command.PlotDefinitionKey, _resultInspection, command.Targets,
            new ActualNumberFormatValue(newFormat)));
    }
}
