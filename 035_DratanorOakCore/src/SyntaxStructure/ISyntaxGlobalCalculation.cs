using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// A global calculation, meaning the result only applies to one package/syntaxtree.
/// </summary>
public interface ISyntaxGlobalCalculation<out TResult> : ISyntaxCalculation
{
    /// <summary>
    /// Receives every selected path at once, rather than one path per call.
    /// </summary>
    TResult Calculate(ImmutableArray<ISyntaxNodePath> paths , ISyntaxAmbientContext ambientContext);
}
