/*
 * Applies a NumberFormatSettingsContainer to text nodes. Apply wraps the core's selector in a
 * DescendantsOfSelector and hands the work to the container, marking the resulting property with
 * Modifier origin. Each With method builds a new modifier that keeps the core and replaces one
 * setting through the container's matching With method, so instances are never changed in place.
 * The serializer migrates older data, which stored the settings in separate slots 1 to 7, into the
 * single container in slot 8.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class NumberFormatModifier : IModifier, ISyntaxModifier, INumberFormatProvider
{
	/// <summary>
	/// The shared default has a core made without a key or domain and uses the all-inherited
	/// default settings.
	/// </summary>
	private static readonly Lazy<NumberFormatModifier> s_default = new(()
		=> new NumberFormatModifier(ModifierCore.Create(), NumberFormatSettingsContainer.Default)
	);

	public static NumberFormatModifier Default => s_default.Value;

	/// <summary>
	/// A new keyed modifier is limited to the Text domain and starts with every setting inherited.
	/// Applying it leaves the package unchanged until some setting is given a non-inherit mode,
	/// because the container skips the work when all modes are Inherit.
	/// </summary>
	public static NumberFormatModifier Create(ModifierKey key)
	{
		return new NumberFormatModifier(
			ModifierCore.Create(key, FilterDomain.Text),
			NumberFormatSettingsContainer.Default
		);
	}

	/// <summary>
	/// Bundles the eight loose settings into a container; the container's constructor null-checks
	/// the first six of them.
	/// </summary>
	public NumberFormatModifier(
		ModifierCore modifierCore,
		ModableValue<Maybe<string>> thousandSeparator,
		ModableValue<string> decimalSymbol,
		ModableValue<int> decimalCount,
		ModableValue<int> magnitude,
		ModableValue<string> prefix,
		ModableValue<string> postfix,
		ModableValue<Dratanor.Data.NumberFormatting.NegativeDisplayMode> negativeDisplay,
		ModableValue<Dratanor.Data.NumberFormatting.ZeroDisplayMode> zeroDisplay
	) : this(
		modifierCore,
		new NumberFormatSettingsContainer(
			thousandSeparator,
			decimalSymbol,
			decimalCount,
			magnitude,
			prefix,
			postfix,
			negativeDisplay,
			zeroDisplay
		)
	)
	{ }

	public NumberFormatModifier(
		ModifierCore modifierCore, NumberFormatSettingsContainer settings
	)
	{
		ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
		NumberFormatSettings =
			settings ?? throw new ArgumentNullException(nameof(settings));
	}

	public FilterDomain AvailableDomains => FilterDomain.Text;

	public AbstractIcons Icon => AbstractIcons.NumberFormat;

	public ModifierCore ModifierCore { get; }

	public NumberFormatSettingsContainer NumberFormatSettings { get; }

	/// <summary>
	/// The explicit interface member forwards to the public method, so callers holding a
	/// NumberFormatModifier get the concrete type back.
	/// </summary>
	INumberFormatProvider INumberFormatProvider.WithNumberFormatSettings(
		NumberFormatSettingsContainer settings
	) => WithNumberFormatSettings(settings);

	public ISyntaxPackage Apply(ISyntaxPackage package)
	{
		// The core's selector is not passed on directly; it is wrapped in DescendantsOfSelector
		// first, and the container applies the format to whatever that wrapper selects.
		ISyntaxNodeSelector selector = ModifierCore.GetSelector();
		return NumberFormatSettings.Apply(
			new DescendantsOfSelector(selector),
			package,
			PropertyOrigin.Modifier
		);
	}
	
	/// <summary>
	/// Two modifiers count as equal when both their cores and their settings match by data, even if
	/// they are different instances.
	/// </summary>
	public bool IsDataEqual(IModifier? other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return other is NumberFormatModifier nfm
				&& ModifierCore.IsDataEqual(nfm.ModifierCore)
				&& NumberFormatSettings.IsDataEqual(nfm.NumberFormatSettings);
	}

	public NumberFormatModifier WithDecimals(ModableValue<int> decimals)
	{
		return new NumberFormatModifier(ModifierCore, NumberFormatSettings.WithDecimals(decimals));
	}

	public NumberFormatModifier WithDecimalSymbol(ModableValue<string> decimalSymbol)
	{
		return new NumberFormatModifier(
			ModifierCore,
			NumberFormatSettings.WithDecimalSymbol(decimalSymbol)
		);
	}

	public NumberFormatModifier WithMagnitude(ModableValue<int> magnitude)
	{
		return new NumberFormatModifier(
			ModifierCore,
			NumberFormatSettings.WithMagnitude(magnitude)
		);
	}

	public IModifier WithModifierCore(ModifierCore modifierCore)
	{
		return new NumberFormatModifier(modifierCore, NumberFormatSettings);
	}

	public NumberFormatModifier WithNegativeDisplay(ModableValue<Dratanor.Data.NumberFormatting.NegativeDisplayMode> value)
	{
		return new NumberFormatModifier(
			ModifierCore,
			NumberFormatSettings.WithNegativeDisplay(value)
		);
	}

	public NumberFormatModifier WithNumberFormatSettings(NumberFormatSettingsContainer settings)
	{
		return new NumberFormatModifier(ModifierCore, settings);
	}

	public NumberFormatModifier WithPostfix(ModableValue<string> postfix)
	{
		return new NumberFormatModifier(ModifierCore, NumberFormatSettings.WithPostfix(postfix));
	}

	public NumberFormatModifier WithPrefix(ModableValue<string> prefix)
	{
		return new NumberFormatModifier(ModifierCore, NumberFormatSettings.WithPrefix(prefix));
	}

	public NumberFormatModifier WithThousandSeparator(
		ModableValue<Maybe<string>> thousandSeparator
	) { return new NumberFormatModifier(ModifierCore, NumberFormatSettings.WithThousandSeparator(thousandSeparator)); }

	public NumberFormatModifier WithZeroDisplay(ModableValue<Dratanor.Data.NumberFormatting.ZeroDisplayMode> value)
	{
		return new NumberFormatModifier(ModifierCore, NumberFormatSettings.WithZeroDisplay(value));
	}

	public sealed class Serializer
		: CompositeSerializer<NumberFormatModifier>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			// Slot 0 stays the core. Slots 1 to 7 are read only during migration, and slot 8 holds
			// the current settings container.
			RegisterMember<ModifierCore>(0, nameof(NumberFormatModifier.ModifierCore));
			RegisterMigration<ModableValue<Maybe<string>>>(1);
			RegisterMigration<ModableValue<string>>(2);
			RegisterMigration<ModableValue<int>>(3);
			RegisterMigration<ModableValue<int>>(4);
			RegisterMigration<ModableValue<string>>(5);
			RegisterMigration<ModableValue<string>>(6);
			RegisterMigration<ModableValue<string>>(7);
			RegisterMember<NumberFormatSettingsContainer>(
				8,
				nameof(NumberFormatModifier.NumberFormatSettings)
			);
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// Runs only when the stored data has no container. It starts from Default and overlays
			// each explicitly set legacy slot, so any slot that is absent stays inherited;
			// NegativeDisplay and ZeroDisplay always keep their defaults here.
			if (!message.IsExplicitlySet(8))
			{
				NumberFormatSettingsContainer settings = NumberFormatSettingsContainer.Default;
				if (message.IsExplicitlySet(1))
				{
					ModableValue<Maybe<string>> thousandSep =
						message.GetMemberValue<ModableValue<Maybe<string>>>(1);
					settings = settings.WithThousandSeparator(thousandSep);
				}
				if (message.IsExplicitlySet(2))
				{
					ModableValue<string> decimalSymbol =
						message.GetMemberValue<ModableValue<string>>(2);
					settings = settings.WithDecimalSymbol(decimalSymbol);
				}
				if (message.IsExplicitlySet(3))
				{
					ModableValue<int> decimals = message.GetMemberValue<ModableValue<int>>(3);
					settings = settings.WithDecimals(decimals);
				}
				if (message.IsExplicitlySet(4))
				{
					ModableValue<int> magnitude = message.GetMemberValue<ModableValue<int>>(4);
					settings = settings.WithMagnitude(magnitude);
				}
				if (message.IsExplicitlySet(5))
				{
					ModableValue<string> prefix = message.GetMemberValue<ModableValue<string>>(5);
					settings = settings.WithPrefix(prefix);
				}
				// The postfix comes from slot 6 only when slot 4 is also set and slot 7 is absent.
				// A manual magnitude of 2 paired with a manual empty slot 6 becomes a manual " %"
				// postfix. For example, magnitude Manual 3 with slot 6 Manual "x" gives the
				// postfix "x". If slot 6 is set without slot 4 and without slot 7, it is ignored.
				if (message.IsExplicitlySet(4) && message.IsExplicitlySet(6) && !message.IsExplicitlySet(7))
				{
					ModableValue<int> percentMagnitude = message.GetMemberValue<ModableValue<int>>(4);
					ModableValue<string> suffix = message.GetMemberValue<ModableValue<string>>(6);
					if (percentMagnitude.Mode == SettingMode.Manual && percentMagnitude.Value == 2
						&& suffix.Mode == SettingMode.Manual && suffix.Value == "")
					{
						settings = settings.WithPostfix(ModableValue<string>.Create(" %", SettingMode.Manual));
					}
					else
					{
						settings = settings.WithPostfix(suffix);
					}
				}
				else if (message.IsExplicitlySet(7))
				{
					ModableValue<string> postfix = message.GetMemberValue<ModableValue<string>>(7);
					settings = settings.WithPostfix(postfix);
				}

				// The assembled container replaces the value in slot 8, which is the only slot
				// mapped to NumberFormatSettings.
				message.OverwriteValue(8, settings);
			}
		}
	}
}
