using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Fills the targeted objects with one of a list of of colors based on discrete data, with the option of specifying a default value if it doesn't match any count value.
/// </summary>
public sealed class FillConditionalDiscreteModifier : IModifier, IValueSourceProvider, ICalculatedValueProducer<IColorPointer>
{
	/// <summary>
	/// No null checks are performed. CalculatedValue and ValueSource are first dereferenced in
	/// Apply.
	/// </summary>
	private FillConditionalDiscreteModifier(ModifierCore modifierCore, CalculatedValue<IColorPointer> color, Key blendingModeKey, ValueSource valueSource)
	{
		ModifierCore = modifierCore;
		CalculatedValue = color;
		BlendingModeKey = blendingModeKey;
		ValueSource = valueSource;
	}

	/// <inheritdoc/>
	public FilterDomain AvailableDomains => FilterDomain.Cells | FilterDomain.Graphics;
	/// <summary>
	/// Gets the blending mode key.
	/// </summary>
	/// <value>
	/// The blending mode key.
	/// </value>
	public Key BlendingModeKey { get; }
	/// <summary>
	/// Gets the calculated value.
	/// </summary>
	/// <value>
	/// The calculated value.
	/// </value>
	public CalculatedValue<IColorPointer> CalculatedValue { get; }
	/// <inheritdoc/>
	public AbstractIcons Icon => AbstractIcons.CreativeTagColor;
	/// <inheritdoc/>
	public ModifierCore ModifierCore { get; }
	/// <summary>
	/// Gets the value source.
	/// </summary>
	/// <value>
	/// The value source.
	/// </value>
	public ValueSource ValueSource { get; }

	/// <inheritdoc />
	ICalculatedValueProducer<IColorPointer> ICalculatedValueProducer<IColorPointer>.WithCalculatedValue(CalculatedValue<IColorPointer> calculatedValue)
		=> WithCalculatedValue(calculatedValue);

	/// <summary>
	/// Explicit implementation so the value source can be replaced through the interface while
	/// returning the concrete modifier type.
	/// </summary>
	IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource)
		=> WithValueSource(valueSource);

	/// <inheritdoc/>
	public ISyntaxPackage Apply(ISyntaxPackage package)
	{
		var modifierOwner = new ModifierContextOwner(ModifierCore.Key);
		var selector = ModifierCore.GetSelector();
		// Conditions are applied last to first, so the first condition is written last. Where a
		// later SetProperty overrides an earlier one on the same target, the first listed
		// condition takes precedence.
		foreach (var condition in CalculatedValue.Conditions.Reverse())
		{
			// Each condition gets its own brush, but all of them use the same blending mode.
			var brush = new ValidatedBlendedColorValue(new ColorPropertyValue(condition.Value, PropertyOrigin.Modifier), BlendingModeKey);

			// Every condition selector is built against the current value source and then
			// intersected with the modifier's own selection. This keeps a condition from colouring
			// anything outside the targeted objects.
			var conditionSelector = condition.GetSelector(ValueSource.GetConstraint());
			var combined = new AllSelector(conditionSelector, selector);
			package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(brush, combined, new NotificationTrace(modifierOwner, "Could not resolve color"));
		}

		return package;
	}

	/// <inheritdoc/>
	public bool IsDataEqual(IModifier other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		if (other is not FillConditionalDiscreteModifier modifier)
		{
			return false;
		}

		// Equality covers the conditions and colors, the blending key and the value source,
		// alongside the core data.
		return ModifierCore.IsDataEqual(modifier.ModifierCore)
			&& CalculatedValue.IsDataEqual(modifier.CalculatedValue)
			&& BlendingModeKey == modifier.BlendingModeKey
			&& ValueSource.IsDataEqual(modifier.ValueSource);
	}

	/// <summary>
	/// Returns a new modifier with the specified blending mode key.
	/// </summary>
	/// <param name="blendingModeKey">The blending mode key.</param>
	/// <returns>
	/// A new modifier with the specified blending mode key.
	/// </returns>
	public FillConditionalDiscreteModifier WithBlendingMode(Key blendingModeKey)
		=> new(ModifierCore, CalculatedValue, blendingModeKey, ValueSource);
	/// <summary>
	/// Returns a new modifier with the specified calculated value.
	/// </summary>
	/// <param name="color">The calculated value.</param>
	/// <returns>
	/// A new modifier with the specified calculated value.
	/// </returns>
	public FillConditionalDiscreteModifier WithCalculatedValue(CalculatedValue<IColorPointer> color)
		=> new(ModifierCore, color, BlendingModeKey, ValueSource);

	/// <inheritdoc/>
	public IModifier WithModifierCore(ModifierCore modifierCore)
		=> new FillConditionalDiscreteModifier(modifierCore, CalculatedValue, BlendingModeKey, ValueSource);
	/// <summary>
	/// Returns a new modifier with the specified value source.
	/// </summary>
	/// <param name="valueSource">The value source.</param>
	/// <returns>
	/// A new modifier with the specified value source.
	/// </returns>
	public FillConditionalDiscreteModifier WithValueSource(ValueSource valueSource)
		=> new(ModifierCore, CalculatedValue, BlendingModeKey, valueSource);

	/// <summary>
	/// The default instance of the modifier.
	/// </summary>
	/// <returns>A new fill conditional discrete modifier.</returns>
	public static FillConditionalDiscreteModifier Default
		=> s_default.Value;

	/// <summary>
	/// The default holds a single grey (217, 217, 217) with no data conditions, the repository's
	/// default blending mode and an empty value source.
	/// </summary>
	private static Lazy<FillConditionalDiscreteModifier> s_default = new(() => new FillConditionalDiscreteModifier(
		ModifierCore.Create(),
		CalculatedValue<IColorPointer>.Create(ColorPointer.FromRgb(217, 217, 217)),
		BlendingModesRepository.DefaultKey,
		ValueSource.Empty));

	/// <summary>
	/// Represents a serializer for <see cref="FillConditionalDiscreteModifier"/> instances.
	/// </summary>
	/// <seealso cref="CompositeSerializer{FillConditionalDiscreteModifier}" />
	public sealed class Serializer : CompositeSerializer<FillConditionalDiscreteModifier>
	{
		/// <inheritdoc/>
		protected override void Configure()
		{
			// Field 1 is the old raw-color calculated value and is only read during migration.
			// Field 4 superseded it, and both numbers must stay reserved.
			SkipConstructor = true;
			RegisterMember<ModifierCore>(0, nameof(ModifierCore));
			RegisterMigration<CalculatedValue<global::Grunt.Chromatics.Color>>(1);
			RegisterMember<Key>(2, nameof(BlendingModeKey));
			RegisterMember<ValueSource>(3, nameof(ValueSource));
			RegisterMember<CalculatedValue<IColorPointer>>(4, nameof(CalculatedValue));
		}

		/// <inheritdoc/>
		protected override void Migrate(IMigrationMessage message)
		{
			// Converts field 1 into field 4, turning each raw color in the calculated value into a
			// color pointer. The migrator handles data that already has field 4.
			ColorPointerMigrator.Migrate<CalculatedValue<global::Grunt.Chromatics.Color>, CalculatedValue<IColorPointer>>(message, 1, 4);
		}
	}
}
