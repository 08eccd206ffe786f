/*
 * Defines a keyed, described modifier auxiliary that transforms a syntax package for a plot and
 * can be compared for data equality.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public interface IModifierAuxiliary : IDataEquatable<IModifierAuxiliary>
{
    AuxiliaryType AuxiliaryType { get; }

    string Description { get; }

    ModifierAuxiliaryKey Key { get; }

    /// <summary>
    /// Returns a syntax package built from the input, given the plot's owner, annotation, node
    /// selector and style.
    /// </summary>
    ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle);
    
    IModifierAuxiliary WithKey(ModifierAuxiliaryKey key);
}
