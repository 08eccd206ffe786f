/*
 * Colors text by a list of conditions: each condition pairs a test on the configured value source
 * with a color. Apply turns every condition into a foreground color property. That property is
 * limited to targets matched both by the modifier's own selector and by that condition. Instances
 * are immutable, and the With methods return copies. The nested serializer carries data stored
 * with plain-color conditions forward into the current color-pointer form.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class FontColorConditionalDiscreteModifier :
    ICalculatedValueProducer<IColorPointer>, IValueSourceProvider
{
    public static FontColorConditionalDiscreteModifier Default => s_default.Value;

    /// <summary>
    /// Private, so instances come from Default or the With methods; every argument is null-checked,
    /// so passing null to any With method throws ArgumentNullException.
    /// </summary>
    private FontColorConditionalDiscreteModifier(
        ModifierCore modifierCore,
        CalculatedValue<IColorPointer> color,
        ValueSource valueSource)
    {
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        CalculatedValue = color ?? throw new ArgumentNullException(nameof(color));
        ValueSource = valueSource ?? throw new ArgumentNullException(nameof(valueSource));
    }

    public FilterDomain AvailableDomains => FilterDomain.Text;

    public CalculatedValue<IColorPointer> CalculatedValue { get; }

    public AbstractIcons Icon => AbstractIcons.Modifier_Heatmap;

    public ModifierCore ModifierCore { get; }

    public ValueSource ValueSource { get; }

    #region ICalculatedValueProducer<IColorPointer> Implementation

    /// <summary>
    /// Both explicit implementations forward to the public methods, which return the concrete type
    /// instead of the interface.
    /// </summary>
    ICalculatedValueProducer<IColorPointer> ICalculatedValueProducer<IColorPointer>.WithCalculatedValue(
        CalculatedValue<IColorPointer> calculatedValue) => WithCalculatedValue(calculatedValue);

    IValueSourceProvider IValueSourceProvider.WithValueSource(
        ValueSource valueSource) => WithValueSource(valueSource);

    #endregion

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // The owner built from the core's key goes into each NotificationTrace, so an unresolvable
        // color is reported against this modifier.
        var context = new ModifierContextOwner(ModifierCore.Key);
        var baseSelector = ModifierCore.GetSelector();
        var conditions = CalculatedValue.Conditions;

        // Apply in reverse to preserve precedence:
        // the first matching condition should have the last-applied visual result.
        for (int i = conditions.Length - 1; i >= 0; i--)
        {
            var condition = conditions[i];
            // Every condition builds its selector from the constraint of the one shared value
            // source, so all conditions test the same value.
            var conditionSelector = condition.GetSelector(ValueSource.GetConstraint());

            var combinedSelector = new AllSelector(
                baseSelector,
                conditionSelector);

            // Worked case: with conditions [red if > 10, blue if > 5], blue is set first and red
            // last, so a value of 12 that matches both ends up red, as the first condition
            // requires.
            var foregroundProperty = new ColorPropertyValue(
                condition.Value,
                PropertyOrigin.Modifier);

            package = package.SetProperty<ForegroundProperty, global::Grunt.Chromatics.Color>(
                foregroundProperty,
                combinedSelector,
                new NotificationTrace(context, "Could not resolve color"));
        }

        return package;
    }

    /// <summary>This method implements the <see cref="IDataEquatable{IModifier}"/> contract.</summary>
    public bool IsDataEqual(IModifier other)
    {
        // Equality is by content: the same instance is equal at once, null or any other modifier
        // type is unequal, and otherwise the core, calculated value and value source must all
        // match.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not FontColorConditionalDiscreteModifier model)
        {
            return false;
        }

        return ModifierCore.IsDataEqual(model.ModifierCore)
            && CalculatedValue.IsDataEqual(model.CalculatedValue)
            && ValueSource.IsDataEqual(model.ValueSource);
    }

    /// <summary>
    /// Each With method keeps the two other members and swaps in only the given one.
    /// </summary>
    public FontColorConditionalDiscreteModifier WithCalculatedValue(
        CalculatedValue<IColorPointer> color) =>
        new(ModifierCore, color, ValueSource);

    public IModifier WithModifierCore(ModifierCore modifierCore) =>
        new FontColorConditionalDiscreteModifier(
            modifierCore: modifierCore,
            color: CalculatedValue,
            valueSource: ValueSource);

    public FontColorConditionalDiscreteModifier WithValueSource(
        ValueSource valueSource) =>
        new(ModifierCore, CalculatedValue, valueSource);

    /// <summary>
    /// Lazy, so the shared default is built on first request and reused afterwards; it holds a
    /// single RGB color with no further conditions and an empty value source.
    /// </summary>
    private static readonly Lazy<FontColorConditionalDiscreteModifier> s_default = new(
        () => new FontColorConditionalDiscreteModifier(
            modifierCore: ModifierCore.Create(),
            color: CalculatedValue<IColorPointer>.Create(ColorPointer.FromRgb(51, 51, 51)),
            valueSource: ValueSource.Empty));

    public sealed class Serializer : CompositeSerializer<FontColorConditionalDiscreteModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // The numbers are stored member slots; Migrate reads slot 1 and writes slot 3, so
            // these registrations and Migrate have to agree.
            RegisterMember<ModifierCore>(0, nameof(ModifierCore));
            // Slot 1 held conditions whose values were plain colors; it is kept only so Migrate
            // can read it.
            RegisterMigration<CalculatedValue<global::Grunt.Chromatics.Color>>(1);
            RegisterMember<ValueSource>(2, nameof(ValueSource));
            RegisterMember<CalculatedValue<IColorPointer>>(3, nameof(CalculatedValue));
        }

        /// <summary>
        /// Converts the plain-color conditions in slot 1 into color-pointer conditions in slot 3
        /// through the shared color-pointer migrator.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Obsolete: unpack color condition messages to a CalculatedValue.
            Migrators.ColorPointerMigrator.Migrate<CalculatedValue<global::Grunt.Chromatics.Color>, CalculatedValue<IColorPointer>>(message, 1, 3);
        }
    }
}
