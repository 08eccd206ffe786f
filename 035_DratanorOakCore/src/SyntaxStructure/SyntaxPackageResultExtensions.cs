/*
 * Read helpers over a package result: selector search across the flattened tree, data values read
 * through DataPointer in typed forms, and property lookups that pass the result's ambient context
 * and resolved calculations into the property collection. None of these methods changes the
 * result.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class SyntaxPackageResultExtensions
{
    /// <summary>
    /// Delegates to the resolved calculation collection with a resolver supplied by the caller
    /// rather than one built from this result.
    /// </summary>
    public static TResult Calculate<TResult>(this ISyntaxPackageResult result, ISyntaxGlobalCalculation<TResult> calculation, ISyntaxNodeSelector selector, ISyntaxPropertyResolver propertyResolver)
    {
        return result.Calculations.Calculate(calculation, selector, propertyResolver);
    }

    /// <summary>
    /// Iterator method: nothing runs, not even the flattening, until enumeration starts, and each
    /// enumeration flattens and tests the tree again. Paths come back in FlattenToPaths order,
    /// filtered by the selector with a resolver over this result's properties and calculation
    /// results.
    /// </summary>
    public static IEnumerable<ISyntaxNodePath> FindBySelector(this ISyntaxPackageResult result, ISyntaxNodeSelector selector)
    {
        var candidates = result.SyntaxTree.FlattenToPaths();
        var propertyResolver = new SyntaxPropertyResolverLazy(result.Properties, result.AmbientContext, result.Calculations);

        foreach (var node in candidates)
        {
            if (selector.Accepts(node, result.AmbientContext, propertyResolver))
                yield return node;
        }
    }

    /// <summary>
    /// The first node the selector finds, in FindBySelector order; null when it finds none.
    /// </summary>
    public static ISyntaxNodePath? ResolveChild(this ISyntaxPackageResult result, ISyntaxNodeSelector selector)
    {
        return result.FindBySelector(selector).FirstOrDefault();
    }

    /// <summary>
    /// Null when the path has no data, when the data is not exactly one inline, or when that inline
    /// is not a DateTimeRun, so a date mixed with other inlines gives null.
    /// </summary>
    public static DateTimeInvariant? GetDataValueAsDate(this ISyntaxPackageResult result, ISyntaxNodePath path)
    {
        var data = result.GetDataValue(path);
        if (data is null)
            return null;

        if (data.IsSingleInline(out var inline) && inline is DateTimeRun date)
            return date.DateTime;

        return null;
    }

    /// <summary>
    /// Same rules as GetDataValueAsDate, but the single inline must be a NumberRun.
    /// </summary>
    public static Number? GetDataValueAsNumber(this ISyntaxPackageResult result, ISyntaxNodePath path)
    {
        var data = result.GetDataValue(path);
        if (data is null)
            return null;

        if (data.IsSingleInline(out var inline) && inline is NumberRun number)
            return number.Number;

        return null;
    }

    public static Text? GetDataValue(this ISyntaxPackageResult result, ISyntaxNodePath path)
    {
        return DataPointer.GetData(path, result.AmbientContext);
    }

    /// <summary>
    /// The constraint is forwarded unchanged to DataPointer.GetData.
    /// </summary>
    public static Text? GetDataValue(this ISyntaxPackageResult result, ISyntaxNodePath path, DataPointerConstraint constraint)
    {
        return DataPointer.GetData(path, result.AmbientContext, constraint);
    }

    public static bool IsValueModified<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
        where TProperty : ISyntaxProperty<TValue>
    {
        return result.Properties.IsValueModified<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
    }

    /// <summary>
    /// The Resolve methods differ only in what the property collection returns; each supplies the
    /// result's ambient context and calculation results, and the threshold overloads also pass
    /// threshold on.
    /// </summary>
    public static ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
        where TProperty : ISyntaxProperty<TValue>
    {
        return result.Properties.ResolveContainer<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
    }

    public static ITraceableValue<TValue> ResolveContainer<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path, PropertyOrigin threshold)
       where TProperty : ISyntaxProperty<TValue>
    {
        return result.Properties.ResolveContainer<TValue, TProperty>(path, result.AmbientContext, result.Calculations, threshold);
    }

    public static ISyntaxPropertyValueBase<TValue> ResolveProperty<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path, PropertyOrigin threshold)
        where TProperty : ISyntaxProperty<TValue>
    {
        return result.Properties.ResolveProperty<TValue, TProperty>(path, result.AmbientContext, result.Calculations, threshold);
    }

    public static ResolvedPropertyValue<TValue> ResolvePropertyValue<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path, PropertyOrigin threshold)
       where TProperty : ISyntaxProperty<TValue>
    {
        return result.Properties.ResolvePropertyValue<TValue, TProperty>(path, result.AmbientContext, result.Calculations, threshold);
    }

    public static TValue ResolveStaticValue<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
        where TProperty : ISyntaxProperty<TValue>
    {
        return result.Properties.ResolveStaticValue<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
    }

    public static TValue ResolveValue<TValue, TProperty>(this ISyntaxPackageResult result, ISyntaxNodePath path)
        where TProperty : ISyntaxProperty<TValue>
    {
        return result.Properties.ResolveValue<TValue, TProperty>(path, result.AmbientContext, result.Calculations);
    }
}
