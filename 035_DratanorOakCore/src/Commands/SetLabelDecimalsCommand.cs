/*
 * Changes the decimal count of the targeted chart labels while keeping the rest of their current
 * number format. The handler reads the format that the labels now show from the inspected result
 * of the page object. It applies the new decimal count to that composite format and gives the
 * result to the same process that sets a chosen label format. The page object key is used only for
 * reading and the plot definition key only for writing.
 */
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

public sealed record SetLabelDecimalsCommand(int decimals, PlotDefinitionKey PlotDefinitionKey, PageObjectKey PageObjectKey, ImmutableArray<IStaticCustomizationTarget> Targets)
{
    /// <summary>
    /// Targets may be listed as separate arguments; passing none gives an empty array, which makes
    /// the command a no-op.
    /// </summary>
    public static SetLabelDecimalsCommand Create(int decimals, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, params ImmutableArray<IStaticCustomizationTarget> target)
    {
        return new SetLabelDecimalsCommand(decimals, plotDefinitionKey, pageObjectKey, target);
    }
}

[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelDecimalsCommand, ICommandContext>), false, "CommandHandlers", null)]
[TrackMetric("{37B8E313-A056-46D4-A2AB-B983500121DC}")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
[VisualizeProgress]
public sealed class SetLabelDecimalsCommandHandler(
    IResultInspector resultInspector,
    IResultInspection resultInspection) : ICommandHandler<SetLabelDecimalsCommand, ICommandContext>
{
    private readonly IResultInspection _resultInspection = resultInspection;
    private readonly IResultInspector _resultInspector = resultInspector;

    /// <summary>
    /// The format the first targeted label shows now; null when no label of the page object is
    /// targeted or its format is not a composite one.
    /// </summary>
    private CompositeNumberFormat? FindCurrentNumberFormat(SetLabelDecimalsCommand command)
    {
        var package = _resultInspector.FindPackage(command.PageObjectKey);
        // Without an inspected package for the page object there is no current format to start
        // from, so Execute does nothing.
        if (package == null)
        {
            return null;
        }

        var resolver = new SyntaxPropertyResolver(package.Properties, package.AmbientContext, package.Calculations);
        var selectors = command.Targets.Select(x => x.GetSelector()).ToImmutableArray();
        // Paths are tried in flattened-tree order, and the first path that any selector accepts
        // gives the format.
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
    /// The labels keep their current format with the new decimal count, set as the number format
    /// handler sets a chosen format (the value axis tick is widened where the labels need it).
    /// </summary>
    public void Execute(SetLabelDecimalsCommand command, ICommandContext ctx)
    {
        var numberFormat = FindCurrentNumberFormat(command);
        if (numberFormat == null)
        {
            return;
        }

        // All targets get one value built from the first label's format, not each label's own
        // format with the new decimals.
        ctx.Run(new SetLabelNumberFormatValueAdjustValueAxisProcess(command.PlotDefinitionKey, _resultInspection, command.Targets,
            new ActualNumberFormatValue(numberFormat.DictateDecimals(command.decimals))));
    }
}
