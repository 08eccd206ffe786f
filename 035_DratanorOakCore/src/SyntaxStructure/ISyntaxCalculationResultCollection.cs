/*
 * Hands out calculation results: Calculate takes a global calculation with a selector, and
 * GetCalculation takes either a global calculation or a local one with the node path it applies
 * to. All three calls need a property resolver.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxCalculationResultCollection
{
    TResult Calculate<TResult>(
        ISyntaxGlobalCalculation<TResult> calculation,
        ISyntaxNodeSelector selector,
        ISyntaxPropertyResolver propertyResolver);

    TResult GetCalculation<TResult>(
        ISyntaxGlobalCalculation<TResult> calculation,
        ISyntaxPropertyResolver propertyResolver);

    TResult GetCalculation<TResult>(
        ISyntaxLocalCalculation<TResult> calculation,
        ISyntaxNodePath path,
        ISyntaxPropertyResolver propertyResolver);
}
