/*
 * Replaces each targeted number with a gauge node built by an IGaugeDefinition, and sets the
 * node's size, margin, alignment and z-order. Apply reads the value source for a data pointer and
 * a constraint, then builds one gauge node whose fill fraction comes from Min and Max. It injects
 * that node in place of the number runs the modifier selects, then writes only the layout
 * properties whose modes ask for it. The modifier is immutable: the With methods and the explicit
 * interface methods return copies, and IsDataEqual compares all ten members.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Draws a bar, pie or donut gauge in place of each number, filled by where the number lies
/// between the minimum and the maximum. The look of the gauge comes from its definition.
/// </summary>
public sealed class GaugeModifier : IMinMaxModifier, ISyntaxModifier, IValueSourceProvider, IModifierGraphicsProducer
{
    /// <summary>
    /// The alignment defaults inherit but carry Center, so switching their mode to Manual starts
    /// from centred.
    /// </summary>
    private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal = ModableValue<HorizontalAlignment>.Inherit(Dratanor.Elements.Primitives.HorizontalAlignment.Center);

    private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical = ModableValue<VerticalAlignment>.Inherit(Dratanor.Elements.Primitives.VerticalAlignment.Center);

    /// <summary>
    /// The default width and height are 12 times the rectangle graphical unit size, in Inherit
    /// mode, so Apply writes no size until the mode changes.
    /// </summary>
    private static readonly ModableValue<double, SizeSettingMode> s_defaultSize =
        ModableValue<double, SizeSettingMode>.Create(12d * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle), SizeSettingMode.Inherit);

    /// <summary>
    /// All ten arguments are required; a null one throws ArgumentNullException.
    /// </summary>
    public GaugeModifier(
        ModifierCore modifierCore,
        IGaugeDefinition gaugeDefinition,
        ModableValue<double> min,
        ModableValue<double> max,
        ModableValue<double, SizeSettingMode> width,
        ModableValue<double, SizeSettingMode> height,
        ModableValue<Thickness> margin,
        ValueSource valueSource,
        ModableValue<HorizontalAlignment> horizontalAlignment,
        ModableValue<VerticalAlignment> verticalAlignment)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        GaugeDefinition = gaugeDefinition ?? throw new ArgumentNullException(nameof(gaugeDefinition));
        Min = min ?? throw new ArgumentNullException(nameof(min));
        Max = max ?? throw new ArgumentNullException(nameof(max));
        Width = width ?? throw new ArgumentNullException(nameof(width));
        Height = height ?? throw new ArgumentNullException(nameof(height));
        Margin = margin ?? throw new ArgumentNullException(nameof(margin));
        ValueSource = valueSource ?? throw new ArgumentNullException(nameof(valueSource));
        HorizontalAlignment = horizontalAlignment ?? throw new ArgumentNullException(nameof(horizontalAlignment));
        VerticalAlignment = verticalAlignment ?? throw new ArgumentNullException(nameof(verticalAlignment));
    }

    /// <summary>
    /// Fixed to the Cells and Graphics domains, whatever the core's ActiveDomains hold.
    /// </summary>
    public FilterDomain AvailableDomains => FilterDomain.Cells | FilterDomain.Graphics;
    public IGaugeDefinition GaugeDefinition { get; }
    public ModableValue<double, SizeSettingMode> Height { get; }
    public ModableValue<HorizontalAlignment> HorizontalAlignment { get; }
    /// <summary>
    /// The icon comes from the definition, so each gauge kind shows its own.
    /// </summary>
    public AbstractIcons Icon => GaugeDefinition.Icon;
    public ModableValue<Thickness> Margin { get; }
    public ModableValue<double> Max { get; }
    public ModableValue<double> Min { get; }
    public ModifierCore ModifierCore { get; }
    public ValueSource ValueSource { get; }
    public ModableValue<VerticalAlignment> VerticalAlignment { get; }
    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// A gauge of the given definition: min and max automatic from 0 to 1, size, margin and
    /// alignment inherited.
    /// </summary>
    public static GaugeModifier Create(IGaugeDefinition gaugeDefinition) => new(
        ModifierCore.Create(),
        gaugeDefinition,
        ModableValue<double>.Automatic(0.0),
        ModableValue<double>.Automatic(1.0),
        s_defaultSize,
        s_defaultSize,
        MarginModifier.DefaultMargin,
        ValueSource.Empty,
        s_defaultAligmentHorizontal,
        s_defaultAligmentVertical);

    /// <summary>
    /// The interface versions forward to the typed With methods and return the same new
    /// GaugeModifier.
    /// </summary>
    IMinMaxModifier IMinMaxModifier.WithMax(ModableValue<double> max) => WithMax(max);
    IMinMaxModifier IMinMaxModifier.WithMin(ModableValue<double> min) => WithMin(min);
    IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource) => WithValueSource(valueSource);

    /// <summary>
    /// Replaces each number the modifier targets with the gauge node of the definition. The
    /// fraction is the number's place between min and max, where an automatic bound comes from the
    /// numbers of all the gauges.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // The context owner is tied to the modifier's key and is passed to the definition for both
        // node creation and property setup.
        var contextOwner = new ModifierContextOwner(ModifierCore.Key);
        // The same calculation object feeds the fraction and is attached to the gauge node below
        // through SetCalculation.
        var minMaxCalculation = MinMaxSyntaxCalculation.Create(ValueSource.GetConstraint());
        // Example: with Min 0 and Max 10, a number 4 lies at 0.4 of the range.
        var fractionCalculation = new ModableMinMaxFractionCalculation(Min, Max, minMaxCalculation);
        var dataPointer = ValueSource.GetDataPointer();
        // A target must be a NumberRun within the value source's constraint, and must also be
        // picked by the core's filters within its active domains.
        var targetSelector = new AllSelector(new ConstrainedRunTypeSelector<NumberRun>(ValueSource.GetConstraint()), ModifierCore.GetSelector());

        // One node is built for the whole package at the current stack index, then injected
        // through the target selector below.
        var node = GaugeDefinition.CreateSyntaxNode(contextOwner, fractionCalculation, dataPointer, package.StackIndex);
        // All later steps address exactly this node: the calculation is attached, the node
        // replaces the targets, its ZOrder is set to the stack index, and the definition then
        // applies its own properties.
        var nodeSelector = new ExactNodeSelector(node);

        package = package.SetCalculation(minMaxCalculation, nodeSelector);
        package = package.InjectNode(node, targetSelector, InjectionMode.Replace);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, nodeSelector);
        package = GaugeDefinition.Apply(package, contextOwner, nodeSelector, dataPointer);

        // Margin is written only in Manual mode; Automatic and Inherit leave it alone.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, nodeSelector, PropertyOrigin.Modifier);
        }

        // Width and height are set in every mode except Inherit, converted with
        // ModableLength.FromModableValue.
        if (Width.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), nodeSelector, PropertyOrigin.Modifier);
        }

        if (Height.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(Height), nodeSelector, PropertyOrigin.Modifier);
        }

        // Alignment is written for every mode except Inherit.
        if (HorizontalAlignment.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Value, nodeSelector, PropertyOrigin.Modifier);
        }

        if (VerticalAlignment.Mode != SettingMode.Inherit)
        {
            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(VerticalAlignment.Value, nodeSelector, PropertyOrigin.Modifier);
        }

        // The stack index read above for the node and its ZOrder is moved on by one in the
        // returned package.
        return package.BumpStackIndex(1);
    }

    public bool IsDataEqual(IModifier other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // Any other modifier type is never equal, and the members are compared in constructor
        // order, each by data.
        return other is GaugeModifier typedOther &&
               ModifierCore.IsDataEqual(typedOther.ModifierCore) &&
               GaugeDefinition.IsDataEqual(typedOther.GaugeDefinition) &&
               Min.IsDataEqual(typedOther.Min) &&
               Max.IsDataEqual(typedOther.Max) &&
               Width.IsDataEqual(typedOther.Width) &&
               Height.IsDataEqual(typedOther.Height) &&
               Margin.IsDataEqual(typedOther.Margin) &&
               ValueSource.IsDataEqual(typedOther.ValueSource) &&
               HorizontalAlignment.IsDataEqual(typedOther.HorizontalAlignment) &&
               VerticalAlignment.IsDataEqual(typedOther.VerticalAlignment);
    }

    /// <summary>
    /// Every With method returns a new gauge that differs only in the named member.
    /// </summary>
    public GaugeModifier WithHeight(ModableValue<double, SizeSettingMode> height) =>
        new(ModifierCore, GaugeDefinition, Min, Max, Width, height, Margin, ValueSource, HorizontalAlignment, VerticalAlignment);

    public GaugeModifier WithHorizontalAlignment(ModableValue<HorizontalAlignment> horizontalAlignment) =>
        new(ModifierCore, GaugeDefinition, Min, Max, Width, Height, Margin, ValueSource, horizontalAlignment, VerticalAlignment);

    public GaugeModifier WithMargin(ModableValue<Thickness> margin) =>
        new(ModifierCore, GaugeDefinition, Min, Max, Width, Height, margin, ValueSource, HorizontalAlignment, VerticalAlignment);

    public GaugeModifier WithMax(ModableValue<double> max) =>
        new(ModifierCore, GaugeDefinition, Min, max, Width, Height, Margin, ValueSource, HorizontalAlignment, VerticalAlignment);

    public GaugeModifier WithMin(ModableValue<double> min) =>
        new(ModifierCore, GaugeDefinition, min, Max, Width, Height, Margin, ValueSource, HorizontalAlignment, VerticalAlignment);

    /// <summary>
    /// Returns IModifier to match the interface, yet keeps every gauge member.
    /// </summary>
    public IModifier WithModifierCore(ModifierCore modifierCore) =>
        new GaugeModifier(modifierCore, GaugeDefinition, Min, Max, Width, Height, Margin, ValueSource, HorizontalAlignment, VerticalAlignment);

    /// <summary>
    /// A new value source changes both which numbers are replaced and which numbers the min-max
    /// calculation reads.
    /// </summary>
    public GaugeModifier WithValueSource(ValueSource valueSource) =>
        new(ModifierCore, GaugeDefinition, Min, Max, Width, Height, Margin, valueSource, HorizontalAlignment, VerticalAlignment);

    public GaugeModifier WithVerticalAlignment(ModableValue<VerticalAlignment> verticalAlignment) =>
        new(ModifierCore, GaugeDefinition, Min, Max, Width, Height, Margin, ValueSource, HorizontalAlignment, verticalAlignment);

    public GaugeModifier WithWidth(ModableValue<double, SizeSettingMode> width) =>
        new(ModifierCore, GaugeDefinition, Min, Max, width, Height, Margin, ValueSource, HorizontalAlignment, VerticalAlignment);

    public sealed class Serializer : CompositeSerializer<GaugeModifier>
    {
        protected override void Configure()
        {
            // Ids 0 to 9 follow constructor order, and reading skips the constructor.
            SkipConstructor = true;
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            RegisterMember<IGaugeDefinition>(1, nameof(GaugeDefinition));
            RegisterMember<ModableValue<double>>(2, nameof(Min));
            RegisterMember<ModableValue<double>>(3, nameof(Max));
            RegisterMember<ModableValue<double, SizeSettingMode>>(4, nameof(Width));
            RegisterMember<ModableValue<double, SizeSettingMode>>(5, nameof(Height));
            RegisterMember<ModableValue<Thickness>>(6, nameof(Margin));
            RegisterMember<ValueSource>(7, nameof(ValueSource));
            RegisterMember<ModableValue<HorizontalAlignment>>(8, nameof(HorizontalAlignment));
            RegisterMember<ModableValue<VerticalAlignment>>(9, nameof(VerticalAlignment));
        }
    }
}
