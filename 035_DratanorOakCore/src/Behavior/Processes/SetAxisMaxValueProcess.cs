/*
 * Sets the maximum of one value axis on a plot definition. It finds the axis by key in the
 * definition's value axis settings and writes the updated list back.
 */
using System;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Processes;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Behavior.Processes;

public sealed class SetAxisMaxValueProcess : IProcess<IPlotDefinition, IPlotDefinition>
{
    private readonly ValueAxisKey _valueAxisKey;
    /// <summary>
    /// The value also carries an AxisValueMode, so it can hold a fixed number or a mode such as
    /// Automatic, the form ResetValueAxisScaleProcess builds.
    /// </summary>
    private readonly ModableValue<double, AxisValueMode> _value;

    public SetAxisMaxValueProcess(ValueAxisKey valueAxisKey, ModableValue<double, AxisValueMode> value)
    {
        _valueAxisKey = valueAxisKey;
        _value = value;
    }

    public IPlotDefinition Resolve(IPlotDefinition plotDefinition)
    {
        var axisSettings = plotDefinition.ValueAxisSettings;

        // Only the first axis with the key is used; if none matches, the definition is returned as
        // given.
        var valueAxis = axisSettings.FirstOrDefault(x => x.Key == _valueAxisKey);

        if (valueAxis is null)
        {
            return plotDefinition;
        }

        axisSettings = axisSettings.Replace(valueAxis, valueAxis.WithMaxValue(_value));

        return plotDefinition.WithValueAxisSettings(axisSettings);
    }
}
