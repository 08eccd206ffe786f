/*
 * Data-equatable auxiliary with a key, a type and a description. Apply takes a syntax package
 * together with the owning producer, the plot annotation, the plot node selector and the static
 * style, and returns the resulting package. WithKey returns an auxiliary under a new key.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

public interface IModifierAuxiliary : IDataEquatable<IModifierAuxiliary>
{
    IModifierAuxiliary WithKey(ModifierAuxiliaryKey key);

    string Description { get; }

    AuxiliaryType AuxiliaryType { get; }
    ModifierAuxiliaryKey Key { get; }

    ISyntaxPackage Apply(
            ISyntaxPackage package,
            PlotDefinitionProducer owner,
            IPlotSyntaxAnnotation plotAnnotation,
            ISyntaxNodeSelector plotNodeSelector,
            StaticPlotStyle plotStyle
        );
}
