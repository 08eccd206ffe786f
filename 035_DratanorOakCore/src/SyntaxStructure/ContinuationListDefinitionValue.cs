/*
 * Produces a list definition that continues the list of the nearest earlier sibling. ResolveValue
 * walks the node's preceding siblings backwards and resolves each one's list definition property.
 * The first concrete ListDefinition it finds is wrapped in a continuation. If none is found, the
 * continuation wraps ListDefinition.None.
 */
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ContinuationListDefinitionValue : ISyntaxPropertyValue<IListDefinition>
{
    /// <summary>
    /// Any origin other than Modifier or StaticFormatting maps to the shared Default instance.
    /// </summary>
    public static ContinuationListDefinitionValue From(PropertyOrigin origin)
    {
        if (origin == PropertyOrigin.Modifier)
            return Modifier;

        if (origin == PropertyOrigin.StaticFormatting)
            return StaticFormatting;

        return Default;
    }

    public ContinuationListDefinitionValue(PropertyOrigin origin)
        => _origin = origin;

    public static readonly ContinuationListDefinitionValue Default = new ContinuationListDefinitionValue(PropertyOrigin.Default);

    public static readonly ContinuationListDefinitionValue Modifier = new ContinuationListDefinitionValue(PropertyOrigin.Modifier);

    public static readonly ContinuationListDefinitionValue StaticFormatting = new ContinuationListDefinitionValue(PropertyOrigin.StaticFormatting);

    private readonly PropertyOrigin _origin;

    public ITraceableValue<IListDefinition> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<IListDefinition> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
    {
        var path = chainedProperty.Path;

        // A node with no parent has no siblings, so it falls through to the None continuation.
        if (path.Parent is not null)
        {
            var index = path.Index;

            // The pre-decrement starts the search at the previous sibling. An index of 3 checks 2,
            // 1 and 0, while an index of 0 checks nothing.
            while (--index >= 0)
            {
                var siblingPath = path.Parent.Traverse(index);

                // Only a concrete ListDefinition ends the search. Siblings that resolve to any
                // other list definition type are passed over and the walk continues further back.
                if (properties.ResolveValue<IListDefinition, ListDefinitionProperty>(siblingPath, ambientContext, calculations) is ListDefinition siblingListDef)
                    return new TraceableValue<IListDefinition>(new ContinuationListDefinition(siblingListDef), _origin);
            }
        }

        return new TraceableValue<IListDefinition>(new ContinuationListDefinition(ListDefinition.None), _origin);
    }
}
