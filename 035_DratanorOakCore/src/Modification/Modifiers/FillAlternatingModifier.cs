using System.Diagnostics.CodeAnalysis;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers;

#pragma warning disable S4136 // All overloads of this method are grouped together
/// <summary>
/// Fills the targeted objects with two alternating colors, with the option of specifying the alternating pattern and a blending mode.
/// </summary>
/// <exception cref="ArgumentNullException">
/// Thrown if <paramref name="modifierCore"/> is null or <paramref name="primaryColor"/> is null or <paramref name="secondaryColor"/> is null or <paramref name="blendingModeKey"/> is null.
/// </exception>
public sealed class FillAlternatingModifier : IModifier
{
	/// <summary>
	/// Every argument except the enum is null-checked here, so the With* methods below also throw
	/// ArgumentNullException on a null argument rather than building a broken instance.
	/// </summary>
	private FillAlternatingModifier(ModifierCore modifierCore, AlternationMode mode, IColorPointer primaryColor, IColorPointer secondaryColor, Key blendingModeKey)
	{
		ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
		Mode = mode;
		PrimaryColor = primaryColor ?? throw new ArgumentNullException(nameof(primaryColor));
		SecondaryColor = secondaryColor ?? throw new ArgumentNullException(nameof(secondaryColor));
		BlendingModeKey = blendingModeKey ?? throw new ArgumentNullException(nameof(blendingModeKey));
	}

	/// <inheritdoc/>
	public FilterDomain AvailableDomains => FilterDomain.Cells | FilterDomain.Graphics;
	/// <summary>
	/// Gets the blending mode key for the modifier.
	/// </summary>
	/// <value>
	/// The blending mode key.
	/// </value>
	public Key BlendingModeKey { get; }
	/// <summary>
	/// Gets a value indicating whether the color alternation mode is between columns or rows.
	/// </summary>
	/// <value>
	/// The alternation mode.
	/// </value>
	public AlternationMode Mode { get; }
	/// <inheritdoc/>
	public ModifierCore ModifierCore { get; }
	/// <summary>
	/// Gets the primary color, to be used for the alternating color pattern.
	/// </summary>
	/// <value>
	/// The primary color.
	/// </value>
	public IColorPointer PrimaryColor { get; }
	/// <summary>
	/// Gets the secondary color, to be used for the alternating color pattern.
	/// </summary>
	/// <value>
	/// The secondary color.
	/// </value>
	public IColorPointer SecondaryColor { get; }
	/// <inheritdoc/>
	public AbstractIcons Icon => AbstractIcons.FillTool;

	/// <inheritdoc/>
	public ISyntaxPackage Apply(ISyntaxPackage package)
	{
		var context = new ModifierContextOwner(ModifierCore.Key);
		var baseSelector = ModifierCore.GetSelector();
		// Both selectors narrow the modifier's own selection with the same Mode and a period of 2.
		// This one takes offset 0 (positions 0, 2, 4, …) and gets the primary color.
		var rowSelector = new AllSelector(baseSelector, new AlternatingSelector(Mode, 0, 2));
		// Offset 1 (positions 1, 3, 5, …) gets the secondary color. The two offsets never overlap,
		// so the order of the two SetProperty calls does not decide which color wins.
		var colSelector = new AllSelector(baseSelector, new AlternatingSelector(Mode, 1, 2));

		// Both colors are wrapped with the Modifier origin and validated through the same blending
		// mode, so changing BlendingModeKey affects both stripes alike.
		var primaryReference = new ColorPropertyValue(PrimaryColor, PropertyOrigin.Modifier);
		var secondaryReference = new ColorPropertyValue(SecondaryColor, PropertyOrigin.Modifier);
		var firstColorValue = new ValidatedBlendedColorValue(primaryReference, BlendingModeKey);
		var secondColorValue = new ValidatedBlendedColorValue(secondaryReference, BlendingModeKey);

		// One trace is shared by both SetProperty calls, so a failure to resolve either color
		// reports the same context and message.
		var trace = new NotificationTrace(context, "Failed to get the color referenced");
		package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(firstColorValue, rowSelector, trace);
		package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(secondColorValue, colSelector, trace);

		return package;
	}
	/// <inheritdoc/>
	public bool IsDataEqual(IModifier other)
	{
		// Reference equality short-circuits. Otherwise every stored field must match, including
		// both color pointers and the blending key.
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		if (other is not FillAlternatingModifier modifier)
		{
			return false;
		}

		return ModifierCore.IsDataEqual(modifier.ModifierCore)
			&& Mode.Equals(modifier.Mode)
			&& PrimaryColor.Equals(modifier.PrimaryColor)
			&& SecondaryColor.Equals(modifier.SecondaryColor)
			&& BlendingModeKey.Equals(modifier.BlendingModeKey);
	}

	/// <summary>
	/// Returns a new modifier with the specified blending mode key.
	/// </summary>
	/// <param name="blendingModeKey">The blending mode key.</param>
	/// <returns>
	/// A new modifier with the specified blending mode key.
	/// </returns>
	/// <exception cref="ArgumentNullException">Thrown if <paramref name="blendingModeKey"/> is null.</exception>
	public FillAlternatingModifier WithBlendingMode(Key blendingModeKey)
		=> new(ModifierCore, Mode, PrimaryColor, SecondaryColor, blendingModeKey);
	/// <summary>
	/// Returns a new modifier with the specified alternation mode.
	/// </summary>
	/// <param name="mode">The alternation mode.</param>
	/// <returns>
	/// A new modifier with the specified alternation mode.
	/// </returns>
	public FillAlternatingModifier WithMode(AlternationMode mode)
	{
		// An unchanged mode returns this instance instead of allocating. Callers can use reference
		// equality to detect that nothing changed.
		if (Mode.Equals(mode))
		{
			return this;
		}

		return new(ModifierCore, mode, PrimaryColor, SecondaryColor, BlendingModeKey);
	}

	/// <inheritdoc/>
	public IModifier WithModifierCore(ModifierCore modifierCore)
		=> new FillAlternatingModifier(modifierCore, Mode, PrimaryColor, SecondaryColor, BlendingModeKey);

	/// <summary>
	/// Returns a new modifier with the specified primary color.
	/// </summary>
	/// <param name="primaryColor">The primary color.</param>
	/// <returns>
	/// A new modifier with the specified primary color.
	/// </returns>
	/// <exception cref="ArgumentNullException">Thrown if <paramref name="primaryColor"/> is null.</exception>
	public FillAlternatingModifier WithPrimaryColor(IColorPointer primaryColor)
	{
		// When the color is unchanged, this instance is returned. A null argument fails Equals and
		// then reaches the constructor, which throws.
		if (PrimaryColor.Equals(primaryColor))
		{
			return this;
		}

		return new FillAlternatingModifier(ModifierCore, Mode, primaryColor, SecondaryColor, BlendingModeKey);
	}
	/// <summary>
	/// Returns a new modifier with the specified secondary color.
	/// </summary>
	/// <param name="secondaryColor">The secondary color.</param>
	/// <returns>
	/// A new modifier with the specified secondary color.
	/// </returns>
	/// <exception cref="ArgumentNullException">Thrown if <paramref name="secondaryColor"/> is null.</exception>
	public FillAlternatingModifier WithSecondaryColor(IColorPointer secondaryColor)
	{
		if (SecondaryColor.Equals(secondaryColor))
		{
			return this;
		}

		return new FillAlternatingModifier(ModifierCore, Mode, PrimaryColor, secondaryColor, BlendingModeKey);
	}
#pragma warning restore S4136

	/// <summary>
	/// The default instance of the modifier.
	/// </summary>
	/// <returns>A new fill alternating modifier.</returns>
	public static FillAlternatingModifier Default
		=> s_default.Value;

	/// <summary>
	/// The default alternates white (255, 255, 255) with a light grey (242, 242, 242) by rows,
	/// using the repository's default blending mode. Lazy builds it once and shares it, which is
	/// sound only because the type is immutable.
	/// </summary>
	private static Lazy<FillAlternatingModifier> s_default = new(() => new FillAlternatingModifier(
		ModifierCore.Create(),
		AlternationMode.Rows,
		ColorPointer.FromRgb(255, 255, 255),
		ColorPointer.FromRgb(242, 242, 242),
		BlendingModesRepository.DefaultKey));

	/// <summary>
	/// Represents a serializer for <see cref="FillAlternatingModifier"/> instances.
	/// </summary>
	/// <seealso cref="CompositeSerializer{FillAlternatingModifier}" />
	[SuppressMessage("Minor Code Smell", "S1172:Unused method parameters should be removed", Justification = "<Pending>")]
	public sealed class Serializer : CompositeSerializer<FillAlternatingModifier>
	{
		/// <inheritdoc/>
		protected override void Configure()
		{
			// Field numbers are the on-disk identity of each member and must never be renumbered
			// or reused. Fields 2 and 3 hold the older raw Color values that are only read during
			// migration.
			SkipConstructor = true;
			RegisterMember<ModifierCore>(0, nameof(ModifierCore));
			RegisterMember<AlternationMode>(1, nameof(Mode));
			RegisterMigration<global::Grunt.Chromatics.Color>(2);
			RegisterMigration<global::Grunt.Chromatics.Color>(3);
			RegisterMember<Key>(4, nameof(BlendingModeKey));
			// Fields 5 and 6 replaced fields 2 and 3. Data saved before them has only the raw
			// colors, and Migrate fills these fields from them.
			RegisterMember<IColorPointer>(5, nameof(PrimaryColor));
			RegisterMember<IColorPointer>(6, nameof(SecondaryColor));
		}

		/// <inheritdoc/>
		protected override void Migrate(IMigrationMessage message)
		{
			// When the pointer field is present, the legacy field is ignored even if it is also
			// set. Without the pointer, the legacy color must exist, or loading fails with an
			// exception rather than yielding a modifier without a primary color.
			if (!message.IsExplicitlySet(5))
			{
				if (!message.IsExplicitlySet(2))
				{
					throw new InvalidOperationException("Cannot migrate when field 2 is not set");
				}

				var color = message.GetMemberValue<global::Grunt.Chromatics.Color>(2);
				var colorPointer = ColorPointerMigrator.Migrate(color);
				message.OverwriteValue(5, colorPointer);
			}

			// The same rule applies independently to the secondary color: field 6 comes from field
			// 3, so one color can be migrated while the other is already current.
			if (!message.IsExplicitlySet(6))
			{
				if (!message.IsExplicitlySet(3))
				{
					throw new InvalidOperationException("Cannot migrate when field 3 is not set");
				}

				var color2 = message.GetMemberValue<global::Grunt.Chromatics.Color>(3);
				var colorPointer2 = ColorPointerMigrator.Migrate(color2);
				message.OverwriteValue(6, colorPointer2);
			}
		}
	}
}
