/*
 * Holds eight number-format settings as an immutable set, each a ModableValue that pairs a value
 * with a SettingMode. Apply turns them into one BlendedNumberFormatValue, with null for every
 * inherited setting, and sets it as the NumberFormatProperty on the nodes the selector picks. Each
 * With method copies the other seven settings and replaces one. Default inherits everything, and
 * Percent differs from it only in a manual magnitude of 2. The serializer stores the settings in
 * slots 0 to 7, in constructor order.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class NumberFormatSettingsContainer : IDataEquatable<NumberFormatSettingsContainer>
{
	/// <summary>
	/// Each setting carries a fallback value, such as a decimal count of 1, but is in Inherit mode.
	/// Apply ignores values whose mode is Inherit, so applying Default leaves the package
	/// unchanged.
	/// </summary>
	private static readonly Lazy<NumberFormatSettingsContainer> s_default = new(()
		=> new NumberFormatSettingsContainer(
			ModableValue<Maybe<string>>.Inherit(Maybe<string>.Empty),
			ModableValue<string>.Inherit(DecimalSymbolRepository.Default.DecimalSymbol),
			ModableValue<int>.Inherit(1),
			ModableValue<int>.Inherit(MagnitudeRepository.Default.Magnitude),
			ModableValue<string>.Inherit(string.Empty),
			ModableValue<string>.Inherit(string.Empty),
			ModableValue<NegativeDisplayMode>.Inherit(NegativeDisplayMode.Inherit),
			ModableValue<ZeroDisplayMode>.Inherit(ZeroDisplayMode.Inherit)
		)
	);

	/// <summary>
	/// Only Magnitude is manual here, so applying Percent sets a property whose only non-null field
	/// is a magnitude of 2.
	/// </summary>
	private static readonly Lazy<NumberFormatSettingsContainer> s_percent = new(()
		=> new NumberFormatSettingsContainer(
			ModableValue<Maybe<string>>.Inherit(Maybe<string>.Empty),
			ModableValue<string>.Inherit(DecimalSymbolRepository.Default.DecimalSymbol),
			ModableValue<int>.Inherit(1),
			ModableValue<int>.Manual(2),
			ModableValue<string>.Inherit(string.Empty),
			ModableValue<string>.Inherit(string.Empty),
			ModableValue<NegativeDisplayMode>.Inherit(NegativeDisplayMode.Inherit),
			ModableValue<ZeroDisplayMode>.Inherit(ZeroDisplayMode.Inherit)
		)
	);

	public static NumberFormatSettingsContainer Default => s_default.Value;

	public static NumberFormatSettingsContainer Percent => s_percent.Value;

	public NumberFormatSettingsContainer(
		ModableValue<Maybe<string>> thousandSeparator,
		ModableValue<string> decimalSymbol,
		ModableValue<int> decimalCount,
		ModableValue<int> magnitude,
		ModableValue<string> prefix,
		ModableValue<string> postfix,
		ModableValue<NegativeDisplayMode> negativeDisplay,
		ModableValue<ZeroDisplayMode> zeroDisplay
	)
	{
		ThousandSeparator =
			thousandSeparator ?? throw new ArgumentNullException(nameof(thousandSeparator));
		DecimalSymbol = decimalSymbol ?? throw new ArgumentNullException(nameof(decimalSymbol));
		DecimalCount = decimalCount ?? throw new ArgumentNullException(nameof(decimalCount));
		Magnitude = magnitude ?? throw new ArgumentNullException(nameof(magnitude));
		Prefix = prefix ?? throw new ArgumentNullException(nameof(prefix));
		Postfix = postfix ?? throw new ArgumentNullException(nameof(postfix));
		NegativeDisplay = negativeDisplay;
		ZeroDisplay = zeroDisplay;
	}

	public ModableValue<int> DecimalCount { get; }

	public ModableValue<string> DecimalSymbol { get; }

	public ModableValue<int> Magnitude { get; }

	public ModableValue<NegativeDisplayMode> NegativeDisplay { get; }

	public ModableValue<string> Postfix { get; }

	public ModableValue<string> Prefix { get; }

	public ModableValue<Maybe<string>> ThousandSeparator { get; }

	public ModableValue<ZeroDisplayMode> ZeroDisplay { get; }

	/// <summary>
	/// ORs the eight modes together. When every mode is Inherit, the result is exactly Inherit;
	/// Apply uses this to skip all work, and HasInherit masks it.
	/// </summary>
	public SettingMode AllModes()
	{
		return ThousandSeparator.Mode
			| DecimalSymbol.Mode
			| DecimalCount.Mode
			| Magnitude.Mode
			| Prefix.Mode
			| Postfix.Mode
			| NegativeDisplay.Mode
			| ZeroDisplay.Mode;
	}

	public ISyntaxPackage Apply(ISyntaxNodeSelector selector, ISyntaxPackage package, PropertyOrigin propertyOrigin)
	{
		// If every setting is inherited, the package is returned as-is and no property is set.
		if (AllModes() != SettingMode.Inherit)
		{
			PropertyOrigin origin = propertyOrigin;
			// Each inherited setting becomes null in the blended value, and each other setting
			// passes its value. With Percent, mag is 2 and every other field is null.
			string? tsep =
				ThousandSeparator.Mode == SettingMode.Inherit
					? null
					: ThousandSeparator.Value.GetValueOrDefault();
			string? dsym = DecimalSymbol.Mode == SettingMode.Inherit
							   ? null
							   : DecimalSymbol.Value;
			int? dcnt = DecimalCount.Mode == SettingMode.Inherit
							? null
							: DecimalCount.Value;
			int? mag = Magnitude.Mode == SettingMode.Inherit
						   ? null
						   : Magnitude.Value;
			string? prf = Prefix.Mode == SettingMode.Inherit ? null : Prefix.Value;
			string? psf = Postfix.Mode == SettingMode.Inherit
							  ? null
							  : Postfix.Value;
			NegativeDisplayMode? ndm = NegativeDisplay.Mode == SettingMode.Inherit
									   ? null
									   : NegativeDisplay.Value;
			ZeroDisplayMode? zdm = ZeroDisplay.Mode == SettingMode.Inherit
									   ? null
									   : ZeroDisplay.Value;
			BlendedNumberFormatValue property = new(
				origin,
				tsep,
				dsym,
				dcnt,
				mag,
				prf,
				psf,
				ndm,
				zdm
			);
			package = package.SetProperty<NumberFormatProperty, INumberFormat>(
				property,
				selector
			);
		}
		return package;
	}

	public bool HasInherit()
	{
		// Tests whether all the Inherit bits appear in the combined modes, which treats
		// SettingMode as a set of flags.
		return (AllModes() & SettingMode.Inherit) == SettingMode.Inherit;
	}
	
	/// <summary>
	/// Compares all eight settings by data. A setting added to the constructor also needs a place
	/// here, in Apply, in a With method and in a serializer slot.
	/// </summary>
	public bool IsDataEqual(NumberFormatSettingsContainer? other)
	{
		if (ReferenceEquals(this, other))
			return true;

		return other is NumberFormatSettingsContainer container
				&& ThousandSeparator.IsDataEqual(container.ThousandSeparator)
				&& DecimalSymbol.IsDataEqual(container.DecimalSymbol)
				&& DecimalCount.IsDataEqual(container.DecimalCount)
				&& Magnitude.IsDataEqual(container.Magnitude)
				&& Prefix.IsDataEqual(container.Prefix)
				&& Postfix.IsDataEqual(container.Postfix)
				&& NegativeDisplay.IsDataEqual(container.NegativeDisplay)
				&& ZeroDisplay.IsDataEqual(container.ZeroDisplay);
	}

	/// <summary>
	/// Replaces DecimalCount. Like every With method, it passes the other seven settings in
	/// constructor order, so swapping two arguments of the same type would go unnoticed by the
	/// compiler.
	/// </summary>
	public NumberFormatSettingsContainer WithDecimals(ModableValue<int> update)
	{
		return new NumberFormatSettingsContainer(
			ThousandSeparator,
			DecimalSymbol,
			update,
			Magnitude,
			Prefix,
			Postfix,
			NegativeDisplay,
			ZeroDisplay
		);
	}

	public NumberFormatSettingsContainer WithDecimalSymbol(
		ModableValue<string> update
	)
	{
		return new NumberFormatSettingsContainer(
			ThousandSeparator,
			update,
			DecimalCount,
			Magnitude,
			Prefix,
			Postfix,
			NegativeDisplay,
			ZeroDisplay
		);
	}

	public NumberFormatSettingsContainer WithMagnitude(ModableValue<int> update)
	{
		return new NumberFormatSettingsContainer(
			ThousandSeparator,
			DecimalSymbol,
			DecimalCount,
			update,
			Prefix,
			Postfix,
			NegativeDisplay,
			ZeroDisplay
		);
	}

	public NumberFormatSettingsContainer WithNegativeDisplay(
		ModableValue<NegativeDisplayMode> update
	)
	{
		return new NumberFormatSettingsContainer(
			ThousandSeparator,
			DecimalSymbol,
			DecimalCount,
			Magnitude,
			Prefix,
			Postfix,
			update,
			ZeroDisplay
		);
	}

	public NumberFormatSettingsContainer WithPostfix(
		ModableValue<string> update
	)
	{
		return new NumberFormatSettingsContainer(
			ThousandSeparator,
			DecimalSymbol,
			DecimalCount,
			Magnitude,
			Prefix,
			update,
			NegativeDisplay,
			ZeroDisplay
		);
	}

	public NumberFormatSettingsContainer WithPrefix(
		ModableValue<string> update
	)
	{
		return new NumberFormatSettingsContainer(
			ThousandSeparator,
			DecimalSymbol,
			DecimalCount,
			Magnitude,
			update,
			Postfix,
			NegativeDisplay,
			ZeroDisplay
		);
	}

	public NumberFormatSettingsContainer WithThousandSeparator(
		ModableValue<Maybe<string>> update
	)
	{
		return new NumberFormatSettingsContainer(
			update,
			DecimalSymbol,
			DecimalCount,
			Magnitude,
			Prefix,
			Postfix,
			NegativeDisplay,
			ZeroDisplay
		);
	}

	public NumberFormatSettingsContainer WithZeroDisplay(
		ModableValue<ZeroDisplayMode> update
	)
	{
		return new NumberFormatSettingsContainer(
			ThousandSeparator,
			DecimalSymbol,
			DecimalCount,
			Magnitude,
			Prefix,
			Postfix,
			NegativeDisplay,
			update
		);
	}

	public sealed class Serializer
		: CompositeSerializer<NumberFormatSettingsContainer>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			// Slot numbers identify members in stored data, so they must not be renumbered or
			// reused for another setting.
			RegisterMember<ModableValue<Maybe<string>>>(
				0,
				nameof(NumberFormatSettingsContainer.ThousandSeparator)
			);
			RegisterMember<ModableValue<string>>(
				1,
				nameof(NumberFormatSettingsContainer.DecimalSymbol)
			);
			RegisterMember<ModableValue<int>>(
				2,
				nameof(NumberFormatSettingsContainer.DecimalCount)
			);
			RegisterMember<ModableValue<int>>(
				3,
				nameof(NumberFormatSettingsContainer.Magnitude)
			);
			RegisterMember<ModableValue<string>>(
				4,
				nameof(NumberFormatSettingsContainer.Prefix)
			);
			RegisterMember<ModableValue<string>>(
				5,
				nameof(NumberFormatSettingsContainer.Postfix)
			);
			RegisterMember<ModableValue<NegativeDisplayMode>>(
				6,
				nameof(NumberFormatSettingsContainer.NegativeDisplay)
			);
			RegisterMember<ModableValue<ZeroDisplayMode>>(
				7,
				nameof(NumberFormatSettingsContainer.ZeroDisplay)
			);
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// Slots 6 and 7 are given inherit-mode migration defaults, the same values Default
			// uses for NegativeDisplay and ZeroDisplay.
			message.SetMigrationDefaultValue(6, ModableValue.Create(NegativeDisplayMode.Inherit, SettingMode.Inherit));
			message.SetMigrationDefaultValue(7, ModableValue.Create(ZeroDisplayMode.Inherit, SettingMode.Inherit));
		}
	}
}
