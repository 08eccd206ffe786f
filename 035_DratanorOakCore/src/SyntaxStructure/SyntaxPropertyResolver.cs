/*
 * Bundles a property collection with the ambient context and calculation results, so callers can
 * resolve or set properties at a node path without passing those each time. Reads forward to the
 * collection. Each SetProperty variant returns a new resolver over the updated collection that
 * shares the same context and calculations. The two resolve methods are virtual so a subclass can
 * redirect lookups for chosen property types.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

using Dratanor.Foundation;
using Dratanor.Foundation.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;

public class SyntaxPropertyResolver : ISyntaxPropertyResolver
{
    /// <summary>
    /// Takes all three parts from the package result.
    /// </summary>
    public static SyntaxPropertyResolver From(ISyntaxPackageResult package)
    {
        return new SyntaxPropertyResolver(
            package.Properties,
            package.AmbientContext,
            package.Calculations);
    }

    public SyntaxPropertyResolver(
        ISyntaxPropertyCollection properties,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations)
    {
        Properties = properties;
        AmbientContext = ambientContext;
        Calculations = calculations;
    }

    public ISyntaxAmbientContext AmbientContext { get; }

    public ISyntaxCalculationResultCollection Calculations { get; }

    public ISyntaxPropertyCollection Properties { get; }

    public Text GetDataValue(ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        // Either a row or a column key sends the lookup to the data pointer; otherwise the node's
        // DataProperty value is used. A null data result becomes Text.Empty.
        if (constraint.ColumnKey != null || constraint.RowKey != null)
        {
            var value = DataPointer.GetData(path, AmbientContext, constraint);
            return value != null
                ? value
                : Text.Empty;
        }

        return ResolveValue<Text, DataProperty>(path);
    }

    /// <summary>
    /// The threshold is passed through, so entries whose origin is above it are skipped.
    /// </summary>
    public virtual ResolvedPropertyValue<TValue> ResolvePropertyValue<TValue, TProperty>(
        ISyntaxNodePath path,
        PropertyOrigin threshold)
        where TProperty : ISyntaxProperty<TValue>
    {
        return Properties.ResolvePropertyValue<TValue, TProperty>(
            path,
            AmbientContext,
            Calculations,
            threshold);
    }

    /// <summary>
    /// Resolves with the Everything threshold and returns only the plain value, dropping its
    /// origin.
    /// </summary>
    public virtual TValue ResolveValue<TValue, TProperty>(ISyntaxNodePath path)
        where TProperty : ISyntaxProperty<TValue>
    {
        return Properties.ResolveContainer<TValue, TProperty>(
            path,
            AmbientContext,
            Calculations,
            PropertyOrigin.Everything).Value;
    }

    public SyntaxPropertyResolver SetProperty<TProperty, TValue>(
        ISyntaxPropertyValue<TValue> propertyValue,
        ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        return new SyntaxPropertyResolver(
            Properties.SetProperty<TProperty, TValue>(propertyValue, selector),
            AmbientContext,
            Calculations);
    }

    public SyntaxPropertyResolver SetProperty<TProperty, TValue>(
        TValue value,
        ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        // The raw value is wrapped with Default origin before it is pushed.
        var propertyValue = new PropertyValue<TValue>(new TraceableValue<TValue>(value, PropertyOrigin.Default));
        return new SyntaxPropertyResolver(
            Properties.SetProperty<TProperty, TValue>(propertyValue, selector),
            AmbientContext,
            Calculations);
    }

    /// <summary>
    /// When Validate fails against the ambient context, returns this same resolver with no new
    /// entry.
    /// </summary>
    public SyntaxPropertyResolver TrySetProperty<TProperty, TValue>(ISyntaxPropertyValidationValue<TValue> propertyValue, ISyntaxNodeSelector selector)
        where TProperty : ISyntaxProperty<TValue>
    {
        if (!propertyValue.Validate(AmbientContext))
        {
            return this;
        }

        return new SyntaxPropertyResolver(
            Properties.SetProperty<TProperty, TValue>(propertyValue, selector),
            AmbientContext,
            Calculations);
    }
}
