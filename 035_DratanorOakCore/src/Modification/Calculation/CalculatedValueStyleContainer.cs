using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Calculation;

/// <summary>
/// A container for carrying Style
/// </summary>
public sealed class CalculatedValueStyleContainer : IDataEquatable<CalculatedValueStyleContainer>
{
	/// <summary>
	/// Create an default instance
	/// </summary>
	public static CalculatedValueStyleContainer Create()
	{
		// The default background is light gray, and font size is 11, both Inherit, so applying
		// this default writes no fill and leaves inherited size in place.
		return new CalculatedValueStyleContainer(
			ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(217, 217, 217)),
			FontSettingsContainer.Create().WithFontSize(ModableValue<double>.Inherit(11d)));
	}

	/// <summary>
	/// Private so instances come only from Create, the With methods, or deserialization.
	/// </summary>
	private CalculatedValueStyleContainer(
		ModableValue<IColorPointer> backgroundColor,
		FontSettingsContainer fontSettings)
	{
		BackgroundColor = backgroundColor;
		// Font settings are required because Apply always delegates to them; background colour has
		// no null check.
		FontSettings = fontSettings ?? throw new ArgumentNullException(nameof(fontSettings));
	}

	/// <summary>
	/// Background color for text.
	/// </summary>
	public ModableValue<IColorPointer> BackgroundColor { get; }

	/// <summary>
	/// Represents font settings for the color in question (normal, bold, italic) and font size.
	/// </summary>
	public FontSettingsContainer FontSettings { get; }

	/// <summary>
	/// Applies container to the given <see cref="ISyntaxPackage"/> at the <see cref="ISyntaxNodeSelector"/> position.
	/// </summary>
	public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector selector)
	{
		//Note: Only color will have layer modifier

		if (BackgroundColor.Mode == SettingMode.Manual)
		{
			// Fill is written only for Manual mode; Inherit leaves any existing fill untouched.
			var fillValue = new ColorPropertyValue(BackgroundColor.Value, PropertyOrigin.Modifier);
			package = package.SetProperty<FillProperty, global::Grunt.Chromatics.Color>(fillValue, selector, new NotificationTrace(owner, "Could not resolve color", null));
		}

		// Font settings go to text inside the selected node, not the node itself, and run whatever
		// the background mode.
		return FontSettings.Apply(package, owner, new TextWithinSelector(selector));
	}

	#region IDataEquatable<CalculatedValueStyleContainer>

	/// <inheritdoc />
	/// <remarks>
	/// Performs a shallow comparison.
	/// </remarks>
	public bool IsDataEqual(CalculatedValueStyleContainer? other)
	{
		// Reference equality short-circuits, including when both sides are the same instance.
		if (this == other)
			return true;

		if (other is null)
			return false;

		// Compares the two members by data equality rather than reference.
		return BackgroundColor.IsDataEqual(other.BackgroundColor)
		       && FontSettings.IsDataEqual(other.FontSettings);
	}

	#endregion // IDataEquatable<CalculatedValueStyleContainer>

	#region.. Adjustments ..

	/// <summary>
	/// Creates a new instance with the new set of properties.
	/// </summary>
	public CalculatedValueStyleContainer WithBackgroundColor(ModableValue<IColorPointer> backgroundColor)
	{
		// Reuses the current font settings instance in the new container.
		return new CalculatedValueStyleContainer(backgroundColor, FontSettings);
	}

	/// <summary>
	/// Creates a new instance with the new set of properties.
	/// </summary>
	public CalculatedValueStyleContainer WithFontSettingsContainer(FontSettingsContainer fontSettings)
	{
		// Passing null here throws ArgumentNullException from the constructor.
		return new CalculatedValueStyleContainer(BackgroundColor, fontSettings);
	}

	#endregion

	#region Serializer

	/// <summary>
	/// A serializer that serializes <see cref="CalculatedValueStyleContainer"/>.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<CalculatedValueStyleContainer>
	{
		/// <inheritdoc/>
		protected override void Configure()
		{
			// Because the constructor is skipped on load, its null check on font settings does not
			// run for deserialized instances.
			SkipConstructor = true;

			// Id 0 still holds the older colour value type in existing files, so it is kept for
			// migration and must not be reused for a new member.
			RegisterMigration<ModableValue<Color> /*Obsolete type*/>(0u);
			// Ids 1 and 2 are fixed in the format; renumbering them breaks reading saved data.
			RegisterMember<FontSettingsContainer>(1u, nameof(FontSettings));
			RegisterMember<ModableValue<IColorPointer>>(2u, nameof(BackgroundColor));
		}

		/// <inheritdoc/>
		protected override void Migrate(IMigrationMessage message)
		{
			// Converts a value stored under id 0 into the colour-pointer form under id 2 when
			// reading older data.
			ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 0u, 2u);
		}
	}

	#endregion Serializer
}
