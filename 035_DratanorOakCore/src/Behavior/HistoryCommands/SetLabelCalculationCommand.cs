/*
 * Immutable request to set how a label value is calculated for one customization target within one
 * plot definition; a matching handler turns it into a plot definition process.
 */
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using System;
using Dratanor.Oak.Core.SyntaxStructure;



namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SetLabelCalculationCommand
    {
        /// <summary>
        /// Null calculation or target fails here with ArgumentNullException, so the handler can
        /// pass both on without checks; the plot definition key is stored without a check.
        /// </summary>
        public SetLabelCalculationCommand(ILabelCalculation labelCalculation, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
        {
            LabelCalculation = labelCalculation ?? throw new ArgumentNullException(nameof(labelCalculation));
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public ILabelCalculation LabelCalculation { get; }

        public PlotDefinitionKey PlotDefinitionKey { get; }

        public IStaticCustomizationTarget Target { get; }
    }
}
