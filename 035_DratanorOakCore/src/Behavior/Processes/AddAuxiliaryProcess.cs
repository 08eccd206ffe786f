/*
 * Appends the stored auxiliary to the plot definition's existing auxiliaries and returns the
 * result of WithAuxiliaries on that extended list; nothing here checks for an auxiliary with the
 * same key.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class AddAuxiliaryProcess : IProcess<IPlotDefinition, IPlotDefinition>
    {
        private readonly IModifierAuxiliary _auxiliary;

        public AddAuxiliaryProcess(IModifierAuxiliary auxiliary)
        {
            _auxiliary = auxiliary;
        }

        public IPlotDefinition Resolve(IPlotDefinition plotDefinition)
        {
            return plotDefinition.WithAuxiliaries(plotDefinition.Auxiliaries.Add(_auxiliary));
        }
    }
}
