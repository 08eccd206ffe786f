/*
 * Gathers global calculations, each tied to a node selector; SetCalculation returns the collection
 * to keep using, and Resolve turns it into results for a syntax tree and context.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Holds calculation information
/// </summary>
public interface ISyntaxCalculationCollection
{
    ISyntaxCalculationResultCollection Resolve(
        ISyntaxTree tree,
        ISyntaxAmbientContext ambientContext);
    
    ISyntaxCalculationCollection SetCalculation<TResult>(
        ISyntaxGlobalCalculation<TResult> calculation,
        ISyntaxNodeSelector selector);
}
