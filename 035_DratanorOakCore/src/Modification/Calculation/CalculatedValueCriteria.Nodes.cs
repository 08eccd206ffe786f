using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Modification.Calculation;

public static partial class CalculatedValueCriteria
{
    /// <summary>
    /// The criteria for the values the nodes show: each node's data as the package's properties
    /// resolve it.
    /// </summary>
    public static ImmutableArray<ICalculatedValueCriteria> GenerateForNodes(ISyntaxPackageResult package, IEnumerable<ISyntaxNodePath> nodes)
    {
        var propertyResolver = new SyntaxPropertyResolver(package.Properties, package.AmbientContext, package.Calculations);
        return GenerateForValues(nodes.Select(propertyResolver.ResolveValue<Text, DataProperty>));
    }
}
