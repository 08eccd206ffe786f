/*
 * Defines an immutable modifier that puts an icon into cell syntax packages, either wrapped in an
 * adorner beside a text-flow presenter or placed directly and aligned through layout properties.
 * Apply reads each stored modable value, writes a property only when that value is not inherited,
 * injects the resulting node in place of the modifier's selection and raises the stack index. The
 * With methods build changed copies. The nested Serializer maps fixed member ids, and its Migrate
 * fills the current layout, margin, fill and icon members from ids that are registered only as
 * migrations.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class SimpleIconModifier : IModifier, IModifierGraphicsProducer, ISyntaxModifier, IValueSourceProvider
{
	/// <summary>
	/// Center/middle placement, used only by the shared Default instance.
	/// </summary>
	private static readonly LayoutPlacementSettings s_defaultAdornerControlContainer = new(AdornerHorizontalPosition.Center, AdornerVerticalPosition.Middle);
 	/// <summary>
 	/// Fallback horizontal alignment for Migrate when id 7 is absent or its mode is not Manual.
 	/// </summary>
 	private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal = ModableValue<HorizontalAlignment>.Inherit(HorizontalAlignment.Center);
	private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical = ModableValue<VerticalAlignment>.Inherit(VerticalAlignment.Center);
	/// <summary>
	/// Default width and height are 12 graphical units of a rectangle; both are stored in Inherit
	/// mode, so Apply writes no size for them.
	/// </summary>
	private static readonly double s_defaultManualValue = 12 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);
	/// <summary>
	/// Uniform 4 margin in Inherit mode, so Apply skips it; Migrate also uses it as the migration
	/// default for id 10.
	/// </summary>
	private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>
		.Inherit((Thickness)4d);

	/// <summary>
	/// Built once, on the first read of Default: icon index 5 in Manual mode, an inherited gray
	/// fill (70, 70, 70), an empty value source, and inherited sizes and margin.
	/// </summary>
	private static Lazy<SimpleIconModifier> s_default = new(() => new
		(
			ModifierCore.Create(),
			ModableValue<IconKey>.Create(IconKey.FromIndex(5), SettingMode.Manual),
			ModableValue<IColorPointer>.Inherit(ColorPointer.FromRgb(70, 70, 70)),
			ValueSource.Empty,
			ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
			ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.Inherit),
			s_defaultMargin,
			s_defaultAdornerControlContainer
		));

	/// <summary>
	/// Private, so instances come only from Default, the With methods or the serializer; every
	/// argument is null-checked, so each property is non-null afterwards.
	/// </summary>
	private SimpleIconModifier
	(
		ModifierCore modifierCore,
		ModableValue<IconKey> modableIcon,
		ModableValue<IColorPointer> fillColor,
		ValueSource valueSource,
		ModableValue<double, SizeSettingMode> width,
		ModableValue<double, SizeSettingMode> height,
		ModableValue<Thickness> margin,
		LayoutPlacementSettings layoutPlacementSettings
	)
	{
		ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
		ModableIcon = modableIcon ?? throw new ArgumentNullException(nameof(modableIcon));
		FillColor = fillColor ?? throw new ArgumentNullException(nameof(fillColor));
		ValueSource = valueSource ?? throw new ArgumentNullException(nameof(valueSource));
		Width = width ?? throw new ArgumentNullException(nameof(width));
		Height = height ?? throw new ArgumentNullException(nameof(height));
		Margin = margin ?? throw new ArgumentNullException(nameof(margin));
		LayoutPlacementSettings = layoutPlacementSettings ?? throw new ArgumentNullException(nameof(layoutPlacementSettings));
	}

	public static SimpleIconModifier Default => s_default.Value;

	#region IModifier
	public FilterDomain AvailableDomains => FilterDomain.Cells;

	public ModableValue<IColorPointer> FillColor { get; }

	public ModableValue<double, SizeSettingMode> Height { get; }

	public AbstractIcons Icon => AbstractIcons.Icon;

	public LayoutPlacementSettings LayoutPlacementSettings { get; }

	public ModableValue<Thickness> Margin { get; }

	public ModableValue<IconKey> ModableIcon { get; }

	public ModifierCore ModifierCore { get; }

	public ValueSource ValueSource { get; }

	public ModableValue<double, SizeSettingMode> Width { get; }

	/// <summary>
	/// Turns a stored alignment into an adorner position for Migrate; any value other than Left or
	/// Right, Top or Bottom, becomes Center or Middle.
	/// </summary>
	private static AdornerHorizontalPosition FromAlignment(HorizontalAlignment a) => a switch
	{
		HorizontalAlignment.Left => AdornerHorizontalPosition.Left,
		HorizontalAlignment.Right => AdornerHorizontalPosition.Right,
		_ => AdornerHorizontalPosition.Center
	};

	private static AdornerVerticalPosition FromAlignment(VerticalAlignment a) => a switch
	{
		VerticalAlignment.Top => AdornerVerticalPosition.Top,
		VerticalAlignment.Bottom => AdornerVerticalPosition.Bottom,
		_ => AdornerVerticalPosition.Middle
	};

	/// <summary>
	/// Inverse of FromAlignment, used by Apply when no adorner is used; any value other than Left
	/// or Right, Top or Bottom, becomes Center.
	/// </summary>
	private HorizontalAlignment FromPosition(AdornerHorizontalPosition p) => p switch
	{
		AdornerHorizontalPosition.Left => HorizontalAlignment.Left,
		AdornerHorizontalPosition.Right => HorizontalAlignment.Right,
		_ => HorizontalAlignment.Center
	};

	private VerticalAlignment FromPosition(AdornerVerticalPosition p) => p switch
	{
		AdornerVerticalPosition.Top => VerticalAlignment.Top,
		AdornerVerticalPosition.Bottom => VerticalAlignment.Bottom,
		_ => VerticalAlignment.Center
	};

	/// <summary>
	/// Satisfies the interface by forwarding to the typed WithValueSource, so both paths return the
	/// same kind of copy.
	/// </summary>
	IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource) =>
		WithValueSource(valueSource);

	public ISyntaxPackage Apply(ISyntaxPackage package)
	{
		// One owner keyed by ModifierCore.Key tags every annotation and notification trace this
		// call creates.
		var owner = new ModifierContextOwner(ModifierCore.Key);

		// The icon node reads its data through this modifier's ValueSource.
		var syntaxIcon = new SyntaxNode(new IconSyntaxAnnotation(owner, ValueSource.GetDataPointer()));

		var selector = ModifierCore.GetSelector();
		var selectorCore = ModifierCore.GetCoreSelector();
		// Every property below targets icon annotations that descend from the core selection, not
		// the selection itself.
		var iconSelector = new AllSelector(selectorCore, new DescendantsOfSelector(new AnnotationTypeSelector<IconSyntaxAnnotation>()));
		package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, iconSelector);

		// Fill is written only when not inherited; if the color cannot be resolved, the trace
		// records a notification for this owner.
		if (FillColor.Mode != SettingMode.Inherit)
		{
			var value = new ColorPropertyValue(FillColor.Value, PropertyOrigin.Modifier);
			package = package.SetProperty<FillProperty, Color>(value, iconSelector,
				new NotificationTrace(owner, "Could not resolve the color"));
		}

		// Width and height are each written only when their size mode is not Inherit.
		if (Width.Mode != SizeSettingMode.Inherit)
		{
			package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width),
				iconSelector, PropertyOrigin.Modifier);
		}

		if (Height.Mode != SizeSettingMode.Inherit)
		{
			package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(Height),
				iconSelector, PropertyOrigin.Modifier);
		}

		// Unlike the other members, margin is checked for Manual rather than for not Inherit.
		if (Margin.Mode == SettingMode.Manual)
		{
			package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, iconSelector, PropertyOrigin.Modifier);
		}

		SyntaxNode node;

		// With an adorner, placement travels inside the adorner settings, and the icon sits beside
		// a text-flow presenter that inherits its data pointer. Without one, the icon node is
		// injected alone and placement becomes alignment properties.
		if (LayoutPlacementSettings.UseAdorner)
		{
			var adornerAnnotation = new AdornerSyntaxAnnotation(owner, AdornedControlSettings.Create
				(LayoutPlacementSettings));

			var iconPresenter = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));

			node = new SyntaxNode(adornerAnnotation, ImmutableList.Create(syntaxIcon, iconPresenter));
		}
		else
		{
			node = syntaxIcon;

			package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>
			(
				FromPosition(LayoutPlacementSettings.HorizontalPosition),
				iconSelector,
				PropertyOrigin.Modifier
			);

			package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>
			(
				FromPosition(LayoutPlacementSettings.VerticalPosition),
				iconSelector,
				PropertyOrigin.Modifier
			);
		}

		package = package.InjectNode(node, selector, InjectionMode.Replace);

		// The icon property is written after the node has been injected, again only when not
		// inherited; a missing icon raises a notification.
		if (ModableIcon.Mode != SettingMode.Inherit)
		{
			var value = new IconPropertyValue(ModableIcon.Value, PropertyOrigin.Modifier);
			package = package.SetProperty<IconProperty, IconDefinition>(value, iconSelector,
				new NotificationTrace(owner, $"Failed to find the icon used"));
		}

		// ZOrder above was taken from the current StackIndex, so raising it by one gives the next
		// modifier's content a higher order.
		return package.BumpStackIndex(1);
	}

	/// <summary>
	/// Compares two modifiers by content: the same reference counts as equal, any other modifier
	/// type counts as unequal, and otherwise all eight members must match. FillColor is compared
	/// with Equals rather than IsDataEqual.
	/// </summary>
	public bool IsDataEqual(IModifier? other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		if (other is not SimpleIconModifier modifier)
		{
			return false;
		}

		return ModifierCore.IsDataEqual(modifier.ModifierCore)
			&& ModableIcon.IsDataEqual(modifier.ModableIcon)
			&& FillColor.Equals(modifier.FillColor)
			&& ValueSource.IsDataEqual(modifier.ValueSource)
			&& Width.IsDataEqual(modifier.Width)
			&& Height.IsDataEqual(modifier.Height)
			&& Margin.IsDataEqual(modifier.Margin)
			&& LayoutPlacementSettings.IsDataEqual(modifier.LayoutPlacementSettings);
	}

	/// <summary>
	/// Each With method returns a new instance that differs in one member and shares the rest; the
	/// current instance is left unchanged.
	/// </summary>
	public SimpleIconModifier WithFillColor(ModableValue<IColorPointer> fillColor)
	{
		return new SimpleIconModifier
		(
			ModifierCore,
			ModableIcon,
			fillColor,
			ValueSource,
			Width,
			Height,
			Margin,
			LayoutPlacementSettings
		);
	}

	public SimpleIconModifier WithHeight(ModableValue<double, SizeSettingMode> height)
	{
		return new SimpleIconModifier
		(
			ModifierCore,
			ModableIcon,
			FillColor,
			ValueSource,
			Width,
			height,
			Margin,
			LayoutPlacementSettings
		);
	}

	public SimpleIconModifier WithIcon(ModableValue<IconKey> icon)
	{
		return new SimpleIconModifier
		(
			ModifierCore,
			icon,
			FillColor,
			ValueSource,
			Width,
			Height,
			Margin,
			LayoutPlacementSettings
		);
	}

	public SimpleIconModifier WithLayoutPlacementSettings(LayoutPlacementSettings settings)
	{
		return new SimpleIconModifier
		(
			ModifierCore,
			ModableIcon,
			FillColor,
			ValueSource,
			Width,
			Height,
			Margin,
			settings
		);
	}

	public SimpleIconModifier WithMargin(ModableValue<Thickness> margin)
	{
		return new SimpleIconModifier
		(
			ModifierCore,
			ModableIcon,
			FillColor,
			ValueSource,
			Width,
			Height,
			margin,
			LayoutPlacementSettings
		);
	}

	/// <summary>
	/// Unlike the other With methods, this one returns IModifier.
	/// </summary>
	public IModifier WithModifierCore(ModifierCore modifierCore)
	{
		return new SimpleIconModifier
		(
			modifierCore,
			ModableIcon,
			FillColor,
			ValueSource,
			Width,
			Height,
			Margin,
			LayoutPlacementSettings
		);
	}

	public SimpleIconModifier WithValueSource(ValueSource valueSource)
	{
		return new SimpleIconModifier
		(
			ModifierCore,
			ModableIcon,
			FillColor,
			valueSource,
			Width,
			Height,
			Margin,
			LayoutPlacementSettings
		);
	}

	public SimpleIconModifier WithWidth(ModableValue<double, SizeSettingMode> width)
	{
		return new SimpleIconModifier
		(
			ModifierCore,
			ModableIcon,
			FillColor,
			ValueSource,
			width,
			Height,
			Margin,
			LayoutPlacementSettings
		);
	}
	#endregion

	#region Serializer
	/// <summary>
	/// Ids 0, 2, 3, 4 and 9 to 12 are stored members; ids 1 and 5 to 8 are migration slots that
	/// only Migrate reads.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<SimpleIconModifier>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<ModifierCore>(0, "ModifierCore");
			RegisterMigration<Library.Serializable.References.Key>(1);
			RegisterMember<ValueSource>(2, "ValueSource");
			RegisterMember<ModableValue<double, SizeSettingMode>>(3, "Width");
			RegisterMember<ModableValue<double, SizeSettingMode>>(4, "Height");
			RegisterMigration<ModableValue<Color>>(5);
			RegisterMigration<ModableValue<Library.Serializable.References.Key>>(6);
			RegisterMigration<ModableValue<HorizontalAlignment>>(7);
			RegisterMigration<ModableValue<VerticalAlignment>>(8);

			RegisterMember<LayoutPlacementSettings>(9, "LayoutPlacementSettings");
			RegisterMember<ModableValue<Thickness>>(10, "Margin");
			RegisterMember<ModableValue<IColorPointer>>(11, "FillColor");
			RegisterMember<ModableValue<IconKey>>(12, "ModableIcon");
		}

		protected override void Migrate(IMigrationMessage message)
		{
			// When id 1 holds a key and id 6 does not, the key is wrapped as a Manual modable key
			// in id 6. In every other case id 6 gets a Manual default based on the repository
			// default key.
			if(message.IsExplicitlySet(1) && !message.IsExplicitlySet(6))
			{
				var key = message.GetMemberValue<Library.Serializable.References.Key>(1);
				message.OverwriteValue(6, ModableValue<Library.Serializable.References.Key>.Manual(key));
			}
			else
			{
				message.SetMigrationDefaultValue(6, ModableValue<IconKey>.Manual(IconRepository.DefaultKey));
			}

			// The layout is rebuilt only when id 9 is absent. Each stored alignment in Manual mode
			// replaces the center default, so a Manual Left horizontal with an inherited vertical
			// gives Left/Middle.
			if(!message.IsExplicitlySet(9))
			{
				var hor = s_defaultAligmentHorizontal.Value;
				var ver = s_defaultAligmentVertical.Value;

				if(message.IsExplicitlySet(7))
				{
					var modH = message.GetMemberValue<ModableValue<HorizontalAlignment>>(7);
					if(modH.Mode == SettingMode.Manual)
					{
						hor = modH.Value;
					}
				}

				if(message.IsExplicitlySet(8))
				{
					var modV = message.GetMemberValue<ModableValue<VerticalAlignment>>(8);
					if(modV.Mode == SettingMode.Manual)
					{
						ver = modV.Value;
					}
				}

				var settings = new LayoutPlacementSettings
				(
					FromAlignment(hor),
					FromAlignment(ver)
				);
				message.OverwriteValue(9, settings);
			}

			// Gives id 10 the inherited 4 margin as its migration default.
			message.SetMigrationDefaultValue(10, s_defaultMargin);

			// Moves the stored color from id 5 into the fill pointer at id 11.
			ColorPointerMigrator.Migrate<ModableValue<Color>, ModableValue<IColorPointer>>(message, 5, 11);
			// Runs after id 6 is settled above, so a key from id 1 reaches the icon at id 12.
			IconKeyMigrator.MigrateModableKey(message, 6, 12);
		}
	}
	#endregion
}
