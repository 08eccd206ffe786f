/*
 * Computes a label's Text from a path typed to ILabelAnnotation, together with the ambient
 * context, the property collection and the calculation results.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ILabelCalculation
{
    Text Calculate(
        SyntaxNodePath<ILabelAnnotation> path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations);
}
