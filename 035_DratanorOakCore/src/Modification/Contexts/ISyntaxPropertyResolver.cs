/*
 * Declares read access for a node path: resolved property values, calculation results, and raw
 * text content picked by a DataPointerConstraint. Both SetProperty overloads return the concrete
 * SyntaxPropertyResolver. One takes a property value object and the other takes a plain value.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts;

public interface ISyntaxPropertyResolver
{
    ISyntaxCalculationResultCollection Calculations { get; }

    ITextContent GetDataValue(ISyntaxNodePath path, DataPointerConstraint constraint);

    TValue ResolveValue<TValue, TProperty>(ISyntaxNodePath path) where TProperty : ISyntaxProperty<TValue>;

    SyntaxPropertyResolver SetProperty<TProperty, TValue>(ISyntaxPropertyValue<TValue> propertyValue, ISyntaxNodeSelector selector) where TProperty : ISyntaxProperty<TValue>;

    SyntaxPropertyResolver SetProperty<TProperty, TValue>(TValue value, ISyntaxNodeSelector selector) where TProperty : ISyntaxProperty<TValue>;
}
