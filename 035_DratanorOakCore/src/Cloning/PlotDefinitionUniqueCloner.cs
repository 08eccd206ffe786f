/*
 * Copies plot definitions so that their keys are replaced by fresh ones, in two steps.
 * GenerateKeyMap collects old-to-new key pairs: it takes one new plot key from the key generator
 * and merges the maps that the child cloners build for value axis settings, auxiliaries, auxiliary
 * shapes and series. CloneWithKeyMap then rewrites the plot key and passes every child through the
 * same cloners with one shared KeyMap. Because each child sees the whole map, a reference held by
 * one child, such as a series' value axis key, can follow a pair produced for another child.
 * Customization targets in a static plot style are remapped only during cloning, since no keys are
 * generated for them.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Oak.Core.Cloning;

/// <summary>
/// Unique cloner for <see cref="IPlotDefinition"/> objects.
/// </summary>
public sealed class PlotDefinitionUniqueCloner : IUniqueCloner<IPlotDefinition>
{
    /// <summary>
    /// Source of the new plot key; GetNext is called exactly once per GenerateKeyMap call.
    /// </summary>
    private readonly IUniqueKeyGenerator<PlotDefinitionKey> _plotDefinitionKeyGenerator;
    private readonly IUniqueCloner<IModifierAuxiliary> _auxiliaryCloner;
    private readonly IUniqueCloner<IAuxiliaryShape> _auxiliaryShapeCloner;
    private readonly IUniqueCloner<ValueAxisSettings> _valueAxisSettingsCloner;
    private readonly IUniqueCloner<SeriesDefinition> _seriesDefinitionCloner;
    /// <summary>
    /// Used only by the style pass in CloneWithKeyMap; GenerateKeyMap never asks it for a key map.
    /// </summary>
    private readonly IUniqueCloner<IStaticCustomizationTarget> _staticCustomizationTargetCloner;

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    public PlotDefinitionUniqueCloner(
        IUniqueKeyGenerator<PlotDefinitionKey> KeyGenerator,
        IUniqueCloner<IModifierAuxiliary> AuxiliaryCloner,
        IUniqueCloner<IAuxiliaryShape> AuxShapeCloner,
        IUniqueCloner<ValueAxisSettings> ValueAxisCloner,
        IUniqueCloner<SeriesDefinition> SeriesCloner,
        IUniqueCloner<IStaticCustomizationTarget> StaticCustomizationTargetCloner)
    {
        _plotDefinitionKeyGenerator = KeyGenerator;
        _auxiliaryCloner = AuxiliaryCloner;
        _auxiliaryShapeCloner = AuxShapeCloner;
        _valueAxisSettingsCloner = ValueAxisCloner;
        _seriesDefinitionCloner = SeriesCloner;
        _staticCustomizationTargetCloner = StaticCustomizationTargetCloner;
    }

    /// <summary>
    /// Returns the same SeriesStructure through WithItems, with each item replaced by the series
    /// cloner's result in its original order.
    /// </summary>
    private SeriesStructure CloneSeriesCollection(
        SeriesStructure valueSource,
        KeyMap keyMap)
    {
        // Capacity equals the item count and the loop adds exactly one entry per item, which
        // MoveToImmutable requires, because it throws when count and capacity differ.
        var builder = System.Collections.Immutable.ImmutableArray.CreateBuilder<SeriesDefinition>(valueSource.Items.Length);
        foreach (var item in valueSource.Items)
        {
            builder.Add(_seriesDefinitionCloner.CloneWithKeyMap(item, keyMap));
        }
        return valueSource.WithItems(builder.MoveToImmutable());
    }

    /// <summary>
    /// Builds a new stack in which each customization keeps its value but has its target passed
    /// through the target cloner. The DynamicallyAccessedMembers annotation tells the trimmer to
    /// keep TValue's public constructors and its public and non-public fields and properties.
    /// </summary>
    private StaticCustomizationStack<TValue> CloneWithKeyMap<[DynamicallyAccessedMembers(
            DynamicallyAccessedMemberTypes.PublicConstructors |
            DynamicallyAccessedMemberTypes.PublicFields |
            DynamicallyAccessedMemberTypes.NonPublicFields |
            DynamicallyAccessedMemberTypes.PublicProperties |
            DynamicallyAccessedMemberTypes.NonPublicProperties)]
    TValue>(StaticCustomizationStack<TValue> stack, KeyMap keyMap)
    {
        var customizations = stack.Customizations;
        // foreach enumerates the collection as it was read at the start, so reassigning
        // customizations inside the loop does not change which entries are visited; Replace finds
        // the visited entry in the partly updated collection and swaps in the remapped copy.
        foreach (var customization in customizations)
        {
            var target = customization.Target;
            target = _staticCustomizationTargetCloner.CloneWithKeyMap(target, keyMap);
            customizations = customizations.Replace(customization, new StaticCustomization<TValue>(target, customization.Value));
        }
        return new StaticCustomizationStack<TValue>(customizations);
    }

    private IPlotDefinition UpdateStaticPlotStyle(IStaticStylePlotDefinition plotDefinition, KeyMap keyMap)
    {
        // Threads the style through one With call per customization stack, 21 in all, each
        // remapped by the generic helper. The final Pipe hands the finished style to WithStyle on
        // the same definition, and that result is what the method returns.
        return plotDefinition.Style
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithBorderColor(CloneWithKeyMap(x.BorderColor, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithBorderThickness(CloneWithKeyMap(x.BorderThickness, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithFillColor(CloneWithKeyMap(x.FillColor, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithFontColor(CloneWithKeyMap(x.FontColor, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithLabelFontFamily(CloneWithKeyMap(x.LabelFontFamily, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithLabelPlacement(CloneWithKeyMap(x.LabelPlacement, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithFontSize(CloneWithKeyMap(x.FontSize, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithLineDashStyle(CloneWithKeyMap(x.LineDashStyle, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithLineThickness(CloneWithKeyMap(x.LineThickness, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithMarkerKind(CloneWithKeyMap(x.MarkerKind, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithMarkerSize(CloneWithKeyMap(x.MarkerSize, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithNumberFormat(CloneWithKeyMap(x.NumberFormat, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithFontStyle(CloneWithKeyMap(x.FontStyle, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithCornerRadius(CloneWithKeyMap(x.CornerRadius, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithLabelRotation(CloneWithKeyMap(x.LabelRotation, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithLabelData(CloneWithKeyMap(x.LabelData, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithLabelCalculation(CloneWithKeyMap(x.LabelCalculation, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithFontUnderline(CloneWithKeyMap(x.FontUnderline, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithFontWeight(CloneWithKeyMap(x.FontWeight, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithVisibility(CloneWithKeyMap(x.Visibility, keyMap)))
            .Pipe<StaticPlotStyle, StaticPlotStyle>(x => x.WithDateFormat(CloneWithKeyMap(x.DateFormat, keyMap)))
            .Pipe(plotDefinition.WithStyle);
    }

    /// <inheritdoc />
    public IPlotDefinition CloneWithKeyMap(IPlotDefinition original, KeyMap keyMap)
    {
        // When the map has no entry for this plot's key, the key is kept, but the children below
        // are still cloned with whatever pairs the map does hold.
        if (keyMap.TryGet<PlotDefinitionKey>(original.Key, out var newPlotDefKey))
        {
            original = original.WithKey(newPlotDefKey);
        }

        // Clone value axis settings
        var valueAxisBuilder = System.Collections.Immutable.ImmutableArray.CreateBuilder<ValueAxisSettings>(original.ValueAxisSettings.Length);
        foreach (var valueAxisSetting in original.ValueAxisSettings)
        {
            // Each child gets the full map, not only its own pairs, so references between children
            // can be remapped.
            valueAxisBuilder.Add(_valueAxisSettingsCloner.CloneWithKeyMap(valueAxisSetting, keyMap));
        }
        original = original.WithValueAxisSettings(valueAxisBuilder.MoveToImmutable());

        // Clone auxiliaries
        var auxBuilder = System.Collections.Immutable.ImmutableArray.CreateBuilder<IModifierAuxiliary>(original.Auxiliaries.Length);
        foreach (var auxiliary in original.Auxiliaries)
        {
            auxBuilder.Add(_auxiliaryCloner.CloneWithKeyMap(auxiliary, keyMap));
        }
        original = original.WithAuxiliaries(auxBuilder.MoveToImmutable());

        // Clone auxiliary shapes
        var shapesBuilder = System.Collections.Immutable.ImmutableArray.CreateBuilder<IAuxiliaryShape>(original.AuxiliaryShapes.Length);
        foreach (var shape in original.AuxiliaryShapes)
        {
            shapesBuilder.Add(_auxiliaryShapeCloner.CloneWithKeyMap(shape, keyMap));
        }
        original = original.WithAuxiliaryShapes(shapesBuilder.MoveToImmutable());

        // Clone StaticPlotStyle (only for IStaticStylePlotDefinition)
        if (original is IStaticStylePlotDefinition staticStylePlotDefinition)
        {
            // Only definitions that implement IStaticStylePlotDefinition carry a StaticPlotStyle;
            // others skip this step. The type check runs on the definition already updated above,
            // so the style pass starts from the version with the new key and the cloned
            // collections.
            original = UpdateStaticPlotStyle(staticStylePlotDefinition, keyMap);
        }

        // Clone series
        original = CloneSeriesCollection(original.Series, keyMap).Pipe(original.WithSeries);
        // Series are cloned last, on a definition that already carries every earlier change.
        return original;
    }

    /// <inheritdoc />
    public KeyMap GenerateKeyMap(IPlotDefinition original)
    {
        // Merges the plot's own pair with the maps returned by the child cloners. A pair for the
        // plot key is added unconditionally, whatever that key's value is.
        var builder = KeyMap.CreateBuilder();

        // Add plot definition key map
        builder.Add(original.Key, _plotDefinitionKeyGenerator.GetNext());

        // Add value axis settings key maps
        foreach (var valueAxisSetting in original.ValueAxisSettings)
        {
            // Any pairs the axis cloner returns here are later seen by the series cloner, which
            // looks up ValueAxisKey in the same combined map.
            builder.Add(_valueAxisSettingsCloner.GenerateKeyMap(valueAxisSetting));
        }

        // Add auxiliary key maps
        foreach (var auxiliary in original.Auxiliaries)
        {
            var auxKeyMap = _auxiliaryCloner.GenerateKeyMap(auxiliary);
            builder.Add(auxKeyMap);
        }

        // Add auxiliary shape key maps
        foreach (var shape in original.AuxiliaryShapes)
        {
            var shapeKeyMap = _auxiliaryShapeCloner.GenerateKeyMap(shape);
            builder.Add(shapeKeyMap);
        }

        // Add series key maps
        foreach (var seriesDef in original.Series.Items)
        {
            // When the injected cloner is SeriesDefinitionCloner, this adds nothing, since that
            // class returns KeyMap.Empty.
            var seriesKeyMap = _seriesDefinitionCloner.GenerateKeyMap(seriesDef);
            builder.Add(seriesKeyMap);
        }

        // The combined map is what a caller passes back to CloneWithKeyMap for this definition.
        return builder.Create();
    }
}
