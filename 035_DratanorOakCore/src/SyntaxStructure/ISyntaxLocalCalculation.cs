/*
 * Evaluated at one node path, given the ambient context, the other calculation results and a
 * property resolver; TResult is covariant, so a calculation of a derived result type fits a base
 * one.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A local calculation.
/// </summary>
public interface ISyntaxLocalCalculation<out TResult> : ISyntaxCalculation
{
    TResult Calculate(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext, 
        ISyntaxCalculationResultCollection calculations,
        ISyntaxPropertyResolver propertyResolver);
}
