/*
 * Subclass of the property resolver that adds no members and passes its arguments straight to the
 * base constructor.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class SyntaxPropertyResolverLazy : SyntaxPropertyResolver
{
    public SyntaxPropertyResolverLazy(
        ISyntaxPropertyCollection properties,
        ISyntaxAmbientContext ambientContext,
        ISyntaxCalculationResultCollection calculations)
        : base(properties, ambientContext, calculations)
    {}
}
