using System.Collections.Immutable;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Fills the targeted objects with a gradient based on continuous data in the specified direction using the provided colors and a blending mode.
/// </summary>
public sealed class FillConditionalContinuousModifier : IModifier, IValueSourceProvider, IEquatable<FillConditionalContinuousModifier>, IResourceDependant
{
	/// <summary>
	/// Unlike the alternating modifier, this constructor performs no null checks. A null Fill only
	/// surfaces later, in GenerateBaseBrush or Equals.
	/// </summary>
	private FillConditionalContinuousModifier(
		ModifierCore modifierCore,
		IContinuousFillColor fill,
		ModableValue<double, CalculationValueMode> minimumValue,
		ModableValue<double, CalculationValueMode> maximumValue,
		BlendDirection direction,
		Key blendingModeKey,
		ValueSource valueSource
		)
	{
		Fill = fill;
		ValueSource = valueSource;
		ModifierCore = modifierCore;
		MinimumValue = minimumValue;
		MaximumValue = maximumValue;
		BlendingModeKey = blendingModeKey;
		Direction = direction;
	}

	/// <inheritdoc/>
	public FilterDomain AvailableDomains => FilterDomain.Cells | FilterDomain.Graphics;
	/// <summary>
	/// Gets the blending mode key to be used with the modifier.
	/// </summary>
	/// <value>
	/// The blending mode key.
	/// </value>
	public Key BlendingModeKey { get; }
	/// <summary>
	/// Gets the direction to be used with the modifier.
	/// </summary>
	/// <value>
	/// The direction.
	/// </value>
	public BlendDirection Direction { get; }

	/// <summary>
	/// Gets the object that defines the colors/colorscheme to be used with the modifier.
	/// </summary>
	/// <value>
	/// The fill.
	/// </value>
	public IContinuousFillColor Fill { get; }
	/// <inheritdoc/>
	public AbstractIcons Icon => AbstractIcons.CreativeTagColor;
	/// <summary>
	/// Gets the maximum value of the values in the modifier to scale against.
	/// </summary>
	/// <value>
	/// The maximum value.
	/// </value>
	public ModableValue<double, CalculationValueMode> MaximumValue { get; }

	/// <summary>
	/// Gets the minimum value of the values in the modifier to scale against.
	/// </summary>
	/// <value>
	/// The minimum value.
	/// </value>
	public ModableValue<double, CalculationValueMode> MinimumValue { get; }
	/// <inheritdoc/>
	public ModifierCore ModifierCore { get; }

	/// <summary>
	/// The continuous data from which coloring-relevant values are extracted in a gradient.
	/// </summary>
	/// <value>
	/// The value source.
	/// </value>
	public ValueSource ValueSource { get; }

	private ISyntaxPropertyValidationValue<global::Grunt.Chromatics.Color> GenerateBaseBrush(ISyntaxGlobalCalculation<MinMaxSyntaxCalculation.Result> calculation)
	{
		// Only the two known fill kinds can produce a brush. Any other IContinuousFillColor throws
		// during Apply, so a new fill type needs a case here.
		return Fill switch
		{
			TwoColorContinuousFillColor twoColor => new TwoColorCalculatedGradientValue(
				new ColorPropertyValue(twoColor.StartColor, PropertyOrigin.Modifier),
				new ColorPropertyValue(twoColor.EndColor, PropertyOrigin.Modifier),
				calculation,
				PropertyOrigin.Modifier,
				ValueSource.GetConstraint(),
				Direction
			),
			ColorSchemeContinuousFillColor colorScheme => new ColorSchemeCalculatedGradientValue(colorScheme.Pointer, calculation, PropertyOrigin.Modifier, ValueSource.GetConstraint(), Direction),
			_ => throw new NotSupportedException($"Unsupported fill color: {Fill}"),
		};
	}

	/// <summary>
	/// Explicit implementation that narrows the return type to the interface, so generic callers
	/// can swap the value source without knowing the concrete modifier.
	/// </summary>
	IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource)
		=> WithValueSource(valueSource);

	/// <inheritdoc/>
	public ISyntaxPackage Apply(ISyntaxPackage package)
	{
		var modifierOwner = new ModifierContextOwner(ModifierCore.Key);
		var selector = ModifierCore.GetSelector();

		// The calculation must be registered on the package before the brush is set. The brush
		// reads its result for the same selector, so both steps must use the same selector and the
		// same calculation instance.
		var calculation = MinMaxSyntaxCalculation.Create(ValueSource.GetConstraint());
		// MinimumValue and MaximumValue wrap the raw min/max calculation. In Automatic mode the
		// bounds come from the data; otherwise the stored double overrides that bound.
		var continuousCalculation = new ContinuousMinMaxSyntaxCalculation(MinimumValue, MaximumValue, calculation);
		package = package.SetCalculation<MinMaxSyntaxCalculation.Result>(continuousCalculation, selector);
		// Blending is applied to the gradient result, not to each end color, so the blend mode
		// sees the final interpolated color.
		var finalBrush = new ValidatedBlendedColorValue(GenerateBaseBrush(continuousCalculation), BlendingModeKey);

		return package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(finalBrush, selector, new NotificationTrace(modifierOwner, "Could not resolve the color"));
	}
	/// <inheritdoc />
	public bool Equals(FillConditionalContinuousModifier? other)
	{
		if (other is null)
		{
			return false;
		}

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		// Direction and the fill both count toward equality, so two modifiers that differ only in
		// gradient direction are unequal.
		return ModifierCore.IsDataEqual(other.ModifierCore)
			&& Fill.Equals(other.Fill)
			&& MinimumValue.IsDataEqual(other.MinimumValue)
			&& MaximumValue.IsDataEqual(other.MaximumValue)
			&& BlendingModeKey == other.BlendingModeKey
			&& ValueSource.IsDataEqual(other.ValueSource)
			&& Direction == other.Direction;
	}

	/// <inheritdoc />
	public override bool Equals(object? other)
		=> other is FillConditionalContinuousModifier modifier && Equals(modifier);

	/// <inheritdoc />
	public override int GetHashCode()
		=> HashCode.Combine(ModifierCore, Fill, MinimumValue, MaximumValue, BlendingModeKey, ValueSource);

	/// <summary>
	/// Enumerates the resource keys referenced by this modifier.
	/// </summary>
	/// <returns>
	/// The resource keys referenced by this modifier.
	/// </returns>
	public IEnumerable<ResourceItemKey> GetResourceKeys()
	{
		// Only a color scheme backed by a resource pointer contributes a dependency. Two-color
		// fills and non-resource schemes yield nothing.
		if (Fill is ColorSchemeContinuousFillColor { Pointer: IResourceColorSchemePointer resourcePointer })
		{
			yield return resourcePointer.Key;
		}
	}

	/// <inheritdoc/>
	public bool IsDataEqual(IModifier other)
		=> other is FillConditionalContinuousModifier modifier && Equals(modifier);

	/// <summary>
	/// Returns a new modifier with the specified blending mode.
	/// </summary>
	/// <param name="value">The blending mode key.</param>
	/// <returns>
	/// A new modifier with the specified blending mode.
	/// </returns>
	public FillConditionalContinuousModifier WithBlendingMode(Key value)
		=> new(ModifierCore, Fill, MinimumValue, MaximumValue, Direction, value, ValueSource);
	/// <summary>
	/// Returns a new modifier with the specified direction.
	/// </summary>
	/// <param name="value">The direction.</param>
	/// <returns>
	/// A new modifier with the specified direction.
	/// </returns>
	public FillConditionalContinuousModifier WithDirection(BlendDirection value)
		=> new(ModifierCore, Fill, MinimumValue, MaximumValue, value, BlendingModeKey, ValueSource);

	/// <summary>
	/// Returns a new modifier with the specified fill.
	/// </summary>
	/// <param name="value">The fill color object.</param>
	/// <returns>
	/// A new modifier with the specified fill.
	/// </returns>
	public FillConditionalContinuousModifier WithFill(IContinuousFillColor value)
		=> new(ModifierCore, value, MinimumValue, MaximumValue, Direction, BlendingModeKey, ValueSource);

	/// <summary>
	/// Returns a new modifier with the specified maximum value.
	/// </summary>
	/// <param name="value">The maximum value.</param>
	/// <returns>
	/// A new modifier with the specified maximum value.
	/// </returns>
	public FillConditionalContinuousModifier WithMaximumValue(ModableValue<double, CalculationValueMode> value)
		=> new(ModifierCore, Fill, MinimumValue, value, Direction, BlendingModeKey, ValueSource);
	/// <summary>
	/// Returns a new modifier with the specified minimum value.
	/// </summary>
	/// <param name="value">The minimum value.</param>
	/// <returns>
	/// A new modifier with the specified minimum value.
	/// </returns>
	public FillConditionalContinuousModifier WithMinimumValue(ModableValue<double, CalculationValueMode> value)
		=> new(ModifierCore, Fill, value, MaximumValue, Direction, BlendingModeKey, ValueSource);

	/// <inheritdoc/>
	public IModifier WithModifierCore(ModifierCore value)
		=> new FillConditionalContinuousModifier(value, Fill, MinimumValue, MaximumValue, Direction, BlendingModeKey, ValueSource);

	/// <summary>
	/// Returns a new modifier with the specified value source.
	/// </summary>
	/// <param name="value">The value source.</param>
	/// <returns>
	/// A new modifier with the specified value source.
	/// </returns>
	public FillConditionalContinuousModifier WithValueSource(ValueSource value)
		=> new(ModifierCore, Fill, MinimumValue, MaximumValue, Direction, BlendingModeKey, value);

	/// <summary>
	/// The default instance of the modifier.
	/// </summary>
	/// <returns>A new fill conditional continuous modifier.</returns>
	public static FillConditionalContinuousModifier Default
		=> s_default.Value;

	private static Lazy<FillConditionalContinuousModifier> s_default = new(() =>
	{
		// A single Automatic value serves as both bounds. That is fine because the instance is
		// shared read-only, and each With* call replaces only one side.
		var automaticValue = ModableValue<double, CalculationValueMode>.Create(CalculationValueMode.Automatic);
		return new FillConditionalContinuousModifier(
			ModifierCore.Create(),
			new TwoColorContinuousFillColor(ColorPointer.FromRgb(255, 255, 255), ColorPointer.FromRgb(20, 150, 104)),
			automaticValue,
			automaticValue,
			BlendDirection.Normal,
			BlendingModesRepository.DefaultKey,
			ValueSource.Empty);
	});

	/// <summary>
	/// Represents a serializer for <see cref="FillConditionalContinuousModifier"/> instances.
	/// </summary>
	/// <seealso cref="CompositeSerializer{FillConditionalContinuousModifier}" />
	public sealed class Serializer : CompositeSerializer<FillConditionalContinuousModifier>
	{
		/// <inheritdoc/>
		protected override void Configure()
		{
			// Migration runs in chains: fields 1 and 2 (raw colors) became 4 and 5 (color
			// pointers), which were later folded into 6 (the fill object). All of these numbers
			// must stay reserved.
			SkipConstructor = true;
			RegisterMember<ModifierCore>(0, nameof(ModifierCore));
			RegisterMigration<global::Grunt.Chromatics.Color>(1);
			RegisterMigration<global::Grunt.Chromatics.Color>(2);
			RegisterMember<Key>(3, nameof(BlendingModeKey));
			RegisterMigration<IColorPointer>(4);
			RegisterMigration<IColorPointer>(5);
			RegisterMember<IContinuousFillColor>(6, nameof(Fill));
			RegisterMember<ModableValue<double, CalculationValueMode>>(7, nameof(MinimumValue));
			RegisterMember<ModableValue<double, CalculationValueMode>>(8, nameof(MaximumValue));
			RegisterMember<ValueSource>(9, nameof(ValueSource));
			RegisterMember<BlendDirection>(10, nameof(Direction));
		}

		/// <inheritdoc/>
		protected override void Migrate(IMigrationMessage message)
		{
			// An explicitly set fill means the data is current, and every older color field is
			// ignored.
			if (!message.IsExplicitlySet(6))
			{
				// Raw colors are converted only when both are present, and the converted values
				// are written to the pointer fields 4 and 5.
				if (message.IsExplicitlySet(1) && message.IsExplicitlySet(2))
				{
					ColorPointerMigrator.Migrate<global::Grunt.Chromatics.Color, IColorPointer>(message, 1, 4);
					ColorPointerMigrator.Migrate<global::Grunt.Chromatics.Color, IColorPointer>(message, 2, 5);
				}

				// At this point both pointer fields must exist, either saved directly or migrated
				// just above. The message lists all four flags so a failed load shows which
				// generation of data was incomplete.
				if (!message.IsExplicitlySet(4) || !message.IsExplicitlySet(5))
				{
					var field1 = message.IsExplicitlySet(1);
					var field2 = message.IsExplicitlySet(2);
					var field4 = message.IsExplicitlySet(4);
					var field5 = message.IsExplicitlySet(5);
					throw new InvalidOperationException($"Cannot migrate when the required source fields are not set (1: {field1}, 2: {field2}, 4: {field4}, 5: {field5})");
				}

				var startColor = message.GetMemberValue<IColorPointer>(4);
				var endColor = message.GetMemberValue<IColorPointer>(5);
				var fill = new TwoColorContinuousFillColor(startColor, endColor);
				message.OverwriteValue(6, fill);
			}

			// Fields 7 to 10 did not exist in older data. These defaults reproduce the old
			// behaviour: automatic bounds, an empty value source and normal direction.
			var doubleModableValue = ModableValue<double, CalculationValueMode>.Create(CalculationValueMode.Automatic);
			message.SetMigrationDefaultValue(7, doubleModableValue);
			message.SetMigrationDefaultValue(8, doubleModableValue);
			message.SetMigrationDefaultValue(9, ValueSource.Empty);
			message.SetMigrationDefaultValue(10, BlendDirection.Normal);
		}
	}
}
