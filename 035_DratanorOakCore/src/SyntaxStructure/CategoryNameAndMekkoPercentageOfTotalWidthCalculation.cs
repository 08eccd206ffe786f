/*
 * Locates the Mekko plot under the label's closest category and requires that plot's size
 * constraint before reading any width. The plot's width run and its total width run both come from
 * LabelCalculationModule. Only when both exist is a percent run built and appended after the name.
 */
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Diagnostics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Label calculation that returns the category name plus the Mekko width as a percentage of total width.
/// Resolves the category name via GetNameForCategory and appends the percent run created by CreatePercentRun.
/// </summary>
public sealed class CategoryNameAndMekkoPercentageOfTotalWidthCalculation : ILabelCalculation
{
    public static CategoryNameAndMekkoPercentageOfTotalWidthCalculation Instance { get; } = new();

    private CategoryNameAndMekkoPercentageOfTotalWidthCalculation()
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

        // The null-conditional makes this null when no category was found; otherwise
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

        // This is computed even when widthRun is already null, because both runs are checked
        // together below.
        var totalWidthRun = LabelCalculationModule.CalculateTotalWidthForMekkoPlot(
            mekkoPlotPath,
            ambientContext,
            properties,
            calculations
        );

        // If either run is missing, the entire label is blanked, so the name is never shown alone
        // here.
        if (widthRun is null || totalWidthRun is null)
        {
            return Text.Empty;
        }

        IInline percentInline = LabelCalculationModule.CreatePercentRun(widthRun, totalWidthRun);
        var percentText = Text.FromInlines([percentInline]);

        // The name is looked up from the original label path rather than from categoryPath.
        return LabelCalculationModule.GetNameForCategory(path, ambientContext).Merge(percentText);
    }

    public override bool Equals(object? obj) => obj is CategoryNameAndMekkoPercentageOfTotalWidthCalculation;

    /// <summary>
    /// The fixed hash stays consistent with the type-only Equals. Other calculation classes here
    /// return the same value, which only causes hash collisions, since Equals still compares types.
    /// </summary>
    public override int GetHashCode() => 6;

    public class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<CategoryNameAndMekkoPercentageOfTotalWidthCalculation>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
