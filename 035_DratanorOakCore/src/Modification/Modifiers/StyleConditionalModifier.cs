/*
 * Applies a calculated style value condition by condition. Each condition contributes a selector
 * built from the value source's constraint, which is paired with the modifier core's node selector
 * so its style reaches only nodes matching both. Conditions are applied in reverse list order.
 * Instances never change: With* methods return copies, and the explicit interface methods forward
 * to the typed ones.
 */
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class StyleConditionalModifier :
    IModifier,
    IValueSourceProvider,
    ISyntaxModifier,
    ICalculatedValueProducer<CalculatedValueStyleContainer>
{
    /// <summary>
    /// Unlike the size and image modifiers, this constructor is public and stores its arguments
    /// without null checks.
    /// </summary>
    public StyleConditionalModifier(
        ModifierCore modifierCore,
        ValueSource valueSource,
        CalculatedValue<CalculatedValueStyleContainer> calculatedValue
    ) {
        ModifierCore = modifierCore;
        ValueSource = valueSource;
        CalculatedValue = calculatedValue;
    }

    /// <summary>
    /// Default uses an empty value source and a calculated value wrapping a freshly created style
    /// container.
    /// </summary>
    private static readonly Lazy<StyleConditionalModifier> s_default = new Lazy<StyleConditionalModifier>(() =>
        new StyleConditionalModifier(
            modifierCore: ModifierCore.Create(),
            valueSource: ValueSource.Empty,
            calculatedValue: CalculatedValue<CalculatedValueStyleContainer>.Create(CalculatedValueStyleContainer.Create())
        )
    );

    public ISyntaxPackage Apply(ISyntaxPackage package) {
        // The context owner carries the core's key into whatever each condition's style writes.
        var contextOwner = new ModifierContextOwner(ModifierCore.Key);
        var nodeSelector = ModifierCore.GetSelector();

        // Conditions are read from this copy for the whole loop.
        var cvalue = CalculatedValue;

        // Iterates from last to first, so with conditions A, B, C the styles are applied as C, B,
        // A and the first listed condition is applied last.
        foreach (var c in cvalue.Conditions.Reverse()) {
            // Each condition builds its own selector from the same value source constraint.
            var valueSelector = c.GetSelector(ValueSource.GetConstraint());
            // Combines the condition's selector with the core's node selector, so a style lands
            // only where both apply.
            var valueNodeSelector = new AllSelector(valueSelector, nodeSelector);

            package = c.Value.Apply(package, contextOwner, valueNodeSelector);
        }

        return package;
    }

    /// <summary>
    /// Offered for both graphics and cells.
    /// </summary>
    public FilterDomain AvailableDomains {
        get => FilterDomain.Graphics | FilterDomain.Cells;
    }

    public AbstractIcons Icon {
        get => AbstractIcons.Dynamic;
    }

    public CalculatedValue<CalculatedValueStyleContainer> CalculatedValue { get; }
    public ModifierCore ModifierCore { get; }
    public ValueSource ValueSource { get; }

    public static StyleConditionalModifier Default {
        get => s_default.Value;
    }

    /// <summary>
    /// Same instance is equal and other types are not; otherwise core, value source and calculated
    /// value must all match by data.
    /// </summary>
    public bool IsDataEqual(IModifier other) {
        if (ReferenceEquals(this, other))
            return true;

        if (other is not StyleConditionalModifier color)
            return false;

        return ModifierCore.IsDataEqual(color.ModifierCore)
            && ValueSource.IsDataEqual(color.ValueSource)
            && CalculatedValue.IsDataEqual(color.CalculatedValue);
    }

    public StyleConditionalModifier WithCalculatedValue(CalculatedValue<CalculatedValueStyleContainer> value) {
        return new StyleConditionalModifier(ModifierCore, ValueSource, value);
    }

    /// <summary>
    /// The interface versions forward to the typed methods, so callers through either interface get
    /// the same new instance.
    /// </summary>
    ICalculatedValueProducer<CalculatedValueStyleContainer> ICalculatedValueProducer<CalculatedValueStyleContainer>.WithCalculatedValue(CalculatedValue<CalculatedValueStyleContainer> calculatedValue) => WithCalculatedValue(calculatedValue);

    IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource) => WithValueSource(valueSource);

    public IModifier WithModifierCore(ModifierCore modifierCore) {
        return new StyleConditionalModifier(modifierCore, ValueSource, CalculatedValue);
    }

    public StyleConditionalModifier WithValueSource(ValueSource valueSource) {
        return new StyleConditionalModifier(ModifierCore, valueSource, CalculatedValue);
    }

    /// <summary>
    /// Members are registered in slots 0 to 2 in the order core, value source, calculated value.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<StyleConditionalModifier>
    {
        protected override void Configure() {
            SkipConstructor = true;

            RegisterMember(0, nameof(ModifierCore));
            RegisterMember(1, nameof(ValueSource));
            RegisterMember(2, nameof(CalculatedValue));
        }
    }
}
