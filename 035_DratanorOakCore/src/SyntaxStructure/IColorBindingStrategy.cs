/*
 * Resolves a Color from the ambient context, a chained color resolver, properties and
 * calculations; implementations must also provide equality through IEquatable.
 */
using Grunt.Chromatics;
using System;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IColorBindingStrategy : IEquatable<IColorBindingStrategy>
{
    Color ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Color> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations);
}
