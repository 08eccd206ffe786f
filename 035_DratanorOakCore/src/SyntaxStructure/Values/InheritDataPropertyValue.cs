/*
 * Resolves a node's data text by inheritance. A node whose annotation is a data container with its
 * own non-inheriting pointer reads that pointer's data. Otherwise the node defers to its parent's
 * DataProperty, so the lookup climbs the tree until a concrete pointer or the root is reached.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class InheritDataPropertyValue : ISyntaxPropertyValue<Text>
{
    public static InheritDataPropertyValue Instance { get; } = new InheritDataPropertyValue();

    public ITraceableValue<Text> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<Text> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // Inheriting pointers are excluded here so they fall through to the parent lookup. A
        // pointer that fails to resolve, or that has no data, gives empty text rather than
        // deferring upward.
        if (chainedProperty.Path.Current.Annotation is IDataContainer container
            && container.DataPointer is not InheritDataPointer)
        {
            var data = container.DataPointer
                .Resolve(chainedProperty.Path, DataPointerConstraint.NoConstraint)
                ?.Pipe(x => x.GetData(ambientContext));

            if (data != null)
            {
                return TraceableValue.Default(data);
            }

            return TraceableValue.Default(Text.Empty);
        }

        if (chainedProperty.Path.Parent != null)
        {
            var parent = chainedProperty.Path.Parent;
            return properties.ResolveContainer<Text, DataProperty>(parent, ambientContext, calculations);
        }

        // A root node with nothing to inherit from resolves to empty text.
        return TraceableValue.Default(Text.Empty);
    }
}
