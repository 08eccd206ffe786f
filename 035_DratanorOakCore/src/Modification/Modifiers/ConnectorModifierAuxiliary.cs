/*
 * Describes a connector auxiliary identified only by its key. Apply uses
 * WaterfallConnectorTransformer when the plot annotation is a waterfall plot and
 * ConnectorTransformer for any other plot, then runs it over the package with AllSelector.Empty.
 * Equality, WithKey and the serializer all deal with Key alone.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Transformers;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class ConnectorModifierAuxiliary(ModifierAuxiliaryKey key) : IModifierAuxiliary
{
    /// <summary>
    /// Builds a new instance on every read, each with ModifierAuxiliaryKey.Empty.
    /// </summary>
    public static ConnectorModifierAuxiliary Default => new(ModifierAuxiliaryKey.Empty);

    public AuxiliaryType AuxiliaryType => AuxiliaryType.Connector;

    public string? Description => "Connector";

    public ModifierAuxiliaryKey Key { get; } = key;

    public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
    {
        // Both branches give the transformer the owner, Key and the plot's chart direction; only
        // the transformer type differs.
        if (plotAnnotation is WaterfallPlotSyntaxAnnotation)
        {
            var waterfallTransformer = new WaterfallConnectorTransformer(owner, Key, plotAnnotation.ChartDirection);
            package = package.Transform(waterfallTransformer, AllSelector.Empty);
        }
        else
        {
            var transformer = new ConnectorTransformer(owner, Key, plotAnnotation.ChartDirection);
            package = package.Transform(transformer, AllSelector.Empty);
        }

        return package;
    }

    public bool IsDataEqual(IModifierAuxiliary other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not ConnectorModifierAuxiliary connectorModifierAuxiliary)
            return false;

        // Key is the only state, so equal keys mean equal data.
        return Key == connectorModifierAuxiliary.Key;
    }

    public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key)
    {
        return new ConnectorModifierAuxiliary(key);
    }

    public sealed class Serializer : CompositeSerializer<ConnectorModifierAuxiliary>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            // Key is member 0 and the only one serialized.
            RegisterMember<ModifierAuxiliaryKey>(0, nameof(Key));
        }
    }
}
