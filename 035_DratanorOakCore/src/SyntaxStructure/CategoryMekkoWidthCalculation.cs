/*
 * Builds a label holding the width of the Mekko plot found under the label's closest enclosing
 * category. The lookup climbs from the label path to the category, searches the category's
 * descendants for a Mekko plot, reads that plot's size constraint, and then asks
 * LabelCalculationModule for the width run. If any of these steps finds nothing, the result is
 * Text.Empty rather than a partial label.
 */
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Diagnostics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class CategoryMekkoWidthCalculation : ILabelCalculation
{
    /// <summary>
    /// Created once and shared; Equals matches any instance by type.
    /// </summary>
    public static CategoryMekkoWidthCalculation Instance { get; } = new();

    private CategoryMekkoWidthCalculation()
    {
    }

    public Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations
    )
    {
        var categoryPath = path.GetClosest<PlotCategoryAnnotation>();

        // The null-conditional leaves this null when no category was found; otherwise
        // ExclusiveOrDefault narrows the Mekko descendants to one path or null.
        var mekkoPlotPath = categoryPath
            ?.GetDescendents<IPlotSyntaxAnnotation>()
            .Where(x => x.Annotation.PlotKind.IsMekko())
            .ExclusiveOrDefault();

        if (categoryPath is null || mekkoPlotPath is null)
        {
            return Text.Empty;
        }

        var constraint = LabelCalculationModule.GetMekkoSizeConstraint(mekkoPlotPath);
        if (constraint is null)
        {
            return Text.Empty;
        }

        var widthRun = LabelCalculationModule.GetWidthForMekkoPlot(
            mekkoPlotPath,
            constraint,
            ambientContext,
            properties,
            calculations
        );
        if (widthRun is null)
        {
            return Text.Empty;
        }

        return Text.FromInline(widthRun);
    }

    public override bool Equals(object? obj) => obj is CategoryMekkoWidthCalculation;

    public override int GetHashCode() => 6;

    public class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<CategoryMekkoWidthCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
