using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed partial class SetLabelNumberFormatValueAdjustValueAxisProcess
{
    /// <summary>
    /// The format a label takes from its data, as <see cref="FromDataNumberFormatValue"/> resolves it: the format of
    /// the number the first label of each target shows. A target whose labels show no single number pairs with null.
    /// </summary>
    private ImmutableArray<ValueAxisNumberFormat> ResolveFromDataNumberFormat(ImmutableArray<ValueAxisLabelCustomizationTarget> targets, ProjectResult projectResult)
    {
        var package = _resultInspection.FindPackage(projectResult, _plotDefinitionKey);
        if (package == null)
        {
            return targets.Select(x => new ValueAxisNumberFormat(x.ValueAxisKey, null)).ToImmutableArray();
        }

        var resolver = new SyntaxPropertyResolver(package.Properties, package.AmbientContext, package.Calculations);
        var paths = package.SyntaxTree.FlattenToPaths().ToImmutableArray();

        ICompositeNumberFormat? FromData(ValueAxisLabelCustomizationTarget target)
        {
            var selector = target.GetSelector();
            var label = paths.FirstOrDefault(x => selector.Accepts(x, package.AmbientContext, resolver));
            var data = label == null
                ? null
                : package.Properties.ResolveValue<Text, DataProperty>(label, package.AmbientContext, package.Calculations);
            return data != null && data.IsSingleInline(out NumberRun? value) ? value.Number.CompositeFormat : null;
        }

        return targets.Select(x => new ValueAxisNumberFormat(x.ValueAxisKey, FromData(x))).ToImmutableArray();
    }
}
