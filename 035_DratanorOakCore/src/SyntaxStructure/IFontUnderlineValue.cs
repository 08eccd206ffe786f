/*
 * Resolves underlining at a node path as a traceable Boolean, the same type as bool, from the
 * chained resolver, context and calculations.
 */
using System;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface IFontUnderlineValue
{
    TraceableValue<Boolean> Resolve(
        ISyntaxNodePath path,
        ISyntaxChainedValueResolver<Boolean> chainedProperty,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations);
}
