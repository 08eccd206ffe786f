/*
 * Property values that take their value from another property instead of storing one. The
 * three-parameter binding resolves the source property at the node being resolved and runs the
 * result through a converter. The two-parameter binding returns the same-typed source container
 * unchanged. PropertyValueBindingRelativePath moves to another node along a relative path before
 * looking up the source, and the RelativePath helper creates it.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure
{
    #region Binding

    #region Class

    public sealed class PropertyValueBinding<TValue, TSourceProperty,TSourceValue> : ISyntaxPropertyValue<TValue>
        where TSourceProperty : ISyntaxProperty<TSourceValue>
    {
        private readonly ISyntaxPropertyValueConverter<TSourceValue, TValue> _converter;

        public PropertyValueBinding(
            ISyntaxPropertyValueConverter<TSourceValue,TValue> converter)
        {
            _converter = converter;
        }

        public ITraceableValue<TValue> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<TValue> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            // The source is looked up at chainedProperty.Path, the same node whose property is
            // being resolved.
            var value = properties.ResolveContainer<TSourceValue, TSourceProperty>(
                chainedProperty.Path,
                ambientContext,
                calculations);

            var result = _converter.Convert(value.Value);

            // Only the value is converted. The origin is copied from the source, so the result
            // still traces back to the property it came from.
            return new TraceableValue<TValue>(result, value.Origin);
        }
    }

    public sealed class PropertyValueBinding<TValue, TSourceProperty> : ISyntaxPropertyValue<TValue>
        where TSourceProperty : ISyntaxProperty<TValue>
    {
        public ITraceableValue<TValue> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<TValue> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            // There is no conversion here, so both the source's value and its origin come back as
            // they are.
            return properties.ResolveContainer<TValue, TSourceProperty>(
                chainedProperty.Path,
                ambientContext,
                calculations);
        }
    }

    #endregion

    #region Helpers

    public static class PropertyValueBinding
    {
        public static PropertyValueBindingRelativePath<TValue, TSourceProperty> RelativePath<TValue, TSourceProperty>(IRelativeNodePath relativeNodePath)
            where TSourceProperty : ISyntaxProperty<TValue>
        {
            return new PropertyValueBindingRelativePath<TValue, TSourceProperty>(relativeNodePath);
        }
    }

    public sealed class PropertyValueBindingRelativePath<TValue, TSourceProperty> : ISyntaxPropertyValue<TValue>
        where TSourceProperty : ISyntaxProperty<TValue>
    {
        private readonly IRelativeNodePath _relativeNodePath;

        public PropertyValueBindingRelativePath(
            IRelativeNodePath relativeNodePath)
        {
            _relativeNodePath = relativeNodePath ?? throw new System.ArgumentNullException(nameof(relativeNodePath));
        }

        public ITraceableValue<TValue> ResolveValue(
            ISyntaxAmbientContext ambientContext,
            ISyntaxChainedValueResolver<TValue> chainedProperty,
            ISyntaxPropertyCollection properties,
            ISyntaxCalculationResultCollection calculations)
        {
            // When the relative path resolves to no node, the chained resolver's own container is
            // returned instead of the source property.
            var path = _relativeNodePath.Resolve(chainedProperty.Path);

            if (path is not null)
            {
                var value = properties.ResolveContainer<TValue, TSourceProperty>(
                    path,
                    ambientContext,
                    calculations);

                return value;
            }

            return chainedProperty.ResolveContainer(
                ambientContext,
                calculations);
        }
    }

    #endregion
    #endregion
}
