/*
 * Declares a collection of syntax properties. SetProperty assigns a value to the nodes a selector
 * picks and returns a collection, so calls chain, and ResolveContainer yields a traceable value
 * for one node path.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPropertyCollection
{
    /// <summary>
    /// The threshold is a PropertyOrigin, the same type that ITraceableValue reports as its origin.
    /// </summary>
    ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, PropertyOrigin threshold) where TProperty : ISyntaxProperty<TValue>;

    ISyntaxPropertyCollection SetProperty<TProperty, TValue>(ISyntaxPropertyValueBase<TValue> value, ISyntaxNodeSelector selector) where TProperty : ISyntaxProperty<TValue>;
}
