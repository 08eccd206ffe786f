/*
 * Replaces a pie plot definition's rotation data with the instance given at construction.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetPieRotationDataProcess : IProcess<PiePlotDefinition, PiePlotDefinition>
{
    private readonly PieRotationData _rotationData;

    public SetPieRotationDataProcess(PieRotationData rotationData)
    {
        // Rejecting null here means Resolve never passes null to WithRotationData, and every input
        // receives this same instance.
        _rotationData = rotationData ?? throw new ArgumentNullException(nameof(rotationData));
    }

    public PiePlotDefinition Resolve(PiePlotDefinition input) => input.WithRotationData(_rotationData);
}
