/*
 * Targets the sum line connectors of waterfall charts as a fieldless styling target selected by
 * WaterfallSumlineConnectorSelector.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

public sealed class WaterfallSumlineConnectorCustomizatonTarget : IStaticCustomizationTarget
{
    /// <summary>
    /// Every instance equals every other, since no field tells them apart, and other classes are
    /// never equal.
    /// </summary>
    public bool Equals(IStaticCustomizationTarget? other) => ReferenceEquals(other, this) || other is WaterfallSumlineConnectorCustomizatonTarget;

    public override bool Equals(object? obj) => obj is IStaticCustomizationTarget casted && Equals(casted);

    /// <summary>
    /// A fixed hash is all the equality needs. It matches the stacked series connector's number,
    /// but the two never compare equal because Equals checks the class.
    /// </summary>
    public override int GetHashCode() => -1351954762;

    public ISyntaxNodeSelector GetSelector() => new WaterfallSumlineConnectorSelector();

    /// <summary>
    /// Only another instance of this class covers it.
    /// </summary>
    public bool IsSubsetOf(IStaticCustomizationTarget target) => target switch
    {
        WaterfallSumlineConnectorCustomizatonTarget => true,
        _ => false
    };
    public sealed class Serializer : CompositeSerializer<WaterfallSumlineConnectorCustomizatonTarget>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }
}
