/*
 * Property values that take their value from another property instead of storing one. The
 * three-parameter binding resolves a source property at the same node path, converts the result
 * and keeps the source's origin. The two-parameter binding returns the source property's resolved
 * value at that path unchanged. The relative-path binding first maps the path through an
 * IRelativeNodePath and reads the source there; if that mapping finds no node, it falls back to
 * the chained resolver. The static RelativePath factory builds that last binding.
 */
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public static class PropertyValueBinding
{
    public static PropertyValueBindingRelativePath<TValue, TSourceProperty> RelativePath<TValue, TSourceProperty>(IRelativeNodePath relativeNodePath) where TSourceProperty : ISyntaxProperty<TValue>
    {
        return new PropertyValueBindingRelativePath<TValue, TSourceProperty>(relativeNodePath);
    }
}

public sealed class PropertyValueBinding<TValue, TSourceProperty, TSourceValue> : ISyntaxPropertyValue<TValue> where TSourceProperty : ISyntaxProperty<TSourceValue>
{
    private readonly ISyntaxPropertyValueConverter<TSourceValue, TValue> _converter;
    public PropertyValueBinding(ISyntaxPropertyValueConverter<TSourceValue, TValue> converter) => _converter = converter;

    public ITraceableValue<TValue> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<TValue> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        ITraceableValue<TSourceValue> propertyValue = properties.ResolveContainer<TSourceValue, TSourceProperty>(chainedProperty.Path, ambientContext, calculations);
        // The origin is copied from the source, so a converted value still shows which level it
        // came from.
        return new TraceableValue<TValue>(_converter.Convert(propertyValue.Value), propertyValue.Origin);
    }
}

public sealed class PropertyValueBinding<TValue, TSourceProperty> : ISyntaxPropertyValue<TValue> where TSourceProperty : ISyntaxProperty<TValue>
{
    public ITraceableValue<TValue> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<TValue> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        return properties.ResolveContainer<TValue, TSourceProperty>(chainedProperty.Path, ambientContext, calculations);
    }
}

public sealed class PropertyValueBindingRelativePath<TValue, TSourceProperty> : ISyntaxPropertyValue<TValue> where TSourceProperty : ISyntaxProperty<TValue>
{
    private readonly IRelativeNodePath _relativeNodePath;

    public PropertyValueBindingRelativePath(IRelativeNodePath relativeNodePath) => _relativeNodePath = relativeNodePath;

    public ITraceableValue<TValue> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<TValue> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        // When the relative path finds a node, the source property is read at that node and not at
        // the binding's own path.
        if( _relativeNodePath.Resolve(chainedProperty.Path) is { } path )
            return properties.ResolveContainer<TValue, TSourceProperty>(path, ambientContext, calculations);

        // When no target node exists, for example when there is no matching sibling or ancestor,
        // resolution goes on down this property's own chain instead.
        return chainedProperty.ResolveContainer(ambientContext, calculations);
    }
}
