/*
 * Resets part or all of the scale of a value-based category axis on one plot definition, found by
 * key within a project. ProcessPlotDefinition is handed to the project visitor and returns a
 * definition unchanged unless it has the key, has a category axis, and that axis is a
 * ValueCategoryAxisSettings. Single dimensions are set to automatic on the existing axis, while
 * All replaces the axis outright.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class ResetValueCategoryAxisProcess : IProcess<Project, Project>
{
    public ResetValueCategoryAxisProcess(PlotDefinitionKey plotDefinitionKey, ResetValueAxisScaleDimension dimension)
    {
        PlotDefinitionKey = plotDefinitionKey;
        Dimension = dimension;
    }

    /// <summary>
    /// Which part of the scale to reset; any value other than Min, Max and Major acts as All.
    /// </summary>
    public ResetValueAxisScaleDimension Dimension { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    private IPlotDefinition ProcessPlotDefinition(IPlotDefinition plotDefinition)
    {
        if (plotDefinition.Key != PlotDefinitionKey)
        {
            return plotDefinition;
        }

        if (plotDefinition is not IPlotDefinitionWithCategoryAxis hasCategoryAxis)
        {
            return plotDefinition;
        }

        // This check runs before the switch, so even the All reset only happens for value category
        // axes, and other kinds of category axis stay as they are.
        if (hasCategoryAxis.CategoryAxis is not ValueCategoryAxisSettings valueCategoryAxis)
        {
            return plotDefinition;
        }

        return Dimension switch
        {
            ResetValueAxisScaleDimension.Min => valueCategoryAxis
                                                .WithMinValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                                                .Pipe(hasCategoryAxis.WithCategoryAxis),
            ResetValueAxisScaleDimension.Max => valueCategoryAxis
                                                .WithMaxValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                                                .Pipe(hasCategoryAxis.WithCategoryAxis),
            ResetValueAxisScaleDimension.Major => valueCategoryAxis
                                                  .WithMajorValue(ModableValue<double>.Automatic())
                                                  .Pipe(hasCategoryAxis.WithCategoryAxis),
            ResetValueAxisScaleDimension.All or _ => hasCategoryAxis.WithCategoryAxis(ResetAxis(hasCategoryAxis.CategoryAxis)),
        };
    }

    /// <summary>
    /// Builds a new automatic category axis that keeps only the old axis's placement, so the All
    /// reset also drops any settings unrelated to scale.
    /// </summary>
    private ICategoryAxisSettings ResetAxis(ICategoryAxisSettings axis)
    {
        return AutomaticCategoryAxisSettings.Create(axis.Placement);
    }

    public Project Resolve(Project project)
    {
        return ProjectVisitorModule.VisitPlotDefinition(project, ProcessPlotDefinition);
    }
}
