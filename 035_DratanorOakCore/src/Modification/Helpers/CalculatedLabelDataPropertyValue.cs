/*
 * Supplies label text by running an ILabelCalculation at resolve time instead of returning a
 * stored value.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification.Helpers
{
    public class CalculatedLabelDataPropertyValue: ISyntaxPropertyValue<ITextContent>
    {
        public CalculatedLabelDataPropertyValue(ILabelCalculation labelCalculation)
        {
            LabelCalculation = labelCalculation ?? throw new ArgumentNullException(nameof(labelCalculation));
        }

        public ILabelCalculation LabelCalculation { get; }

        public ITraceableValue<ITextContent> ResolveValue(
            ISyntaxAmbientContext ambientContext, 
            ISyntaxChainedValueResolver<ITextContent> chainedProperty,
            ISyntaxPropertyCollection properties, 
            ISyntaxCalculationResultCollection calculations) =>
                TraceableValue.Default(
                    LabelCalculation.Calculate(
                        chainedProperty.Path, 
                        ambientContext, 
                        properties,
                        calculations));
    }
}
