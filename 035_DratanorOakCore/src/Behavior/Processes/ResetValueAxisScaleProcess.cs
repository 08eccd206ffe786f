/*
 * Resets the scale of one value axis, matched by key within a project, back to automatic for the
 * minimum, the maximum, the major step or all three. The lambda passed to the project visitor
 * leaves axes with any other key as they are.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class ResetValueAxisScaleProcess : IProcess<Project, Project>
{
    private readonly ResetValueAxisScaleDimension _dimension;
    private readonly ValueAxisKey _valueAxisKey;

    public ResetValueAxisScaleProcess(ValueAxisKey valueAxisKey, ResetValueAxisScaleDimension dimension)
    {
        _valueAxisKey = valueAxisKey;
        _dimension = dimension;
    }

    public Project Resolve(Project input)
    {
        return ProjectVisitorModule.VisitValueAxis(input, x =>
        {
            if (x.Key != _valueAxisKey)
            {
                return x;
            }

            // Min and Max use the two-part modable value created in Automatic axis mode, while
            // Major uses the single-value automatic form. The All arm also catches any other enum
            // value, so an unlisted dimension resets all three. For example, a dimension of Max
            // changes only the maximum and leaves a fixed minimum in place.
            return _dimension switch
            {
                ResetValueAxisScaleDimension.Min => x.WithMinValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic)),
                ResetValueAxisScaleDimension.Max => x.WithMaxValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic)),
                ResetValueAxisScaleDimension.Major => x.WithMajorValue(ModableValue<double>.Automatic()),
                ResetValueAxisScaleDimension.All or _ => x
                                                         .WithMinValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                                                         .WithMaxValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                                                         .WithMajorValue(ModableValue<double>.Automatic()),
            };
        });
    }
}
