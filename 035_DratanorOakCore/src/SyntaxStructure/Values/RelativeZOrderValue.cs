/*
 * Computes a z-order as a fixed offset from the parent's resolved ZOrderProperty, so order nests
 * relative to the node tree. It is reported with the origin given at construction.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Values;

public sealed class RelativeZOrderValue : ISyntaxPropertyValue<int>
{
    private readonly PropertyOrigin _origin;

    public RelativeZOrderValue(int offset, PropertyOrigin origin)
    {
        Offset = offset;
        _origin = origin;
    }

    public int Offset { get; }

    private int ResolveValueCore(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<int> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        // The parent's z-order is resolved through the property collection, so it may itself be
        // relative. For example, a parent at 5 with Offset -2 gives 3. A node without a parent
        // gets 0 and ignores Offset.
        var parentPath = chainedProperty.Path.Parent;
        if (parentPath != null)
        {
            var parentZOrder = properties.ResolveValue<int, ZOrderProperty>(
                parentPath, ambientContext, calculations);
            return parentZOrder + Offset;
        }
        return 0;
    }

    public ITraceableValue<int> ResolveValue(
        ISyntaxAmbientContext ambientContext,
        ISyntaxChainedValueResolver<int> chainedProperty,
        ISyntaxPropertyCollection properties,
        ISyntaxCalculationResultCollection calculations)
    {
        var value = ResolveValueCore(ambientContext, chainedProperty, properties, calculations);
        return new TraceableValue<int>(value, _origin);
    }
}
