/*
 * Defines an immutable modifier that puts a condition-driven image into the cells of a syntax
 * package. Apply builds one image node. It sets the z-order, size, margin and alignment for that
 * node once. Then, for each condition with a non-empty image key, it injects the node into the
 * cells the condition selects and sets that condition's image on it. Placement either wraps the
 * image in an adorner node or aligns the bare node, depending on LayoutPlacementSettings. The
 * With* methods return new instances instead of mutating this one. The nested serializer converts
 * older data, which stored separate alignment values, into a LayoutPlacementSettings and supplies
 * a default margin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public sealed class ImageConditionalDiscreteModifier
    : IModifier,
        IValueSourceProvider,
        IModifierGraphicsProducer,
        ICalculatedValueProducer<CalculatedValueImageContainer>,
        IResourceDependant
{
    /// <summary>
    /// Built once on first access: an empty value source, a single condition with an empty image
    /// key, fit-to-size width and height, centred placement without an adorner, and an inherited
    /// margin of 4.
    /// </summary>
    public static ImageConditionalDiscreteModifier Default => s_default.Value;

    public FilterDomain AvailableDomains => FilterDomain.Cells;

    public CalculatedValue<CalculatedValueImageContainer> CalculatedValue { get; }

    public ModableValue<double, SizeSettingMode> Height { get; }

    public AbstractIcons Icon => AbstractIcons.Image;

    public LayoutPlacementSettings LayoutPlacementSettings { get; }

    public ModableValue<Thickness> Margin { get; }

    public ModifierCore ModifierCore { get; }

    public ValueSource ValueSource { get; }

    public ModableValue<double, SizeSettingMode> Width { get; }

    public ISyntaxPackage Apply(ISyntaxPackage package)
    {
        // One owner, keyed by the modifier core key, is shared by every annotation and
        // notification trace this call creates, so each of them traces back to this modifier.
        var modifierContextOwner = new ModifierContextOwner(ModifierCore.Key);

        // create the root of the package by default
        var node = new SyntaxNode(
            new ImageSyntaxAnnotation(modifierContextOwner, ValueSource.GetDataPointer())
        );

        // get the selector of the package we are adding to
        var originalSelector = ModifierCore.GetSelector();
        // Matches only the freshly created image node, so properties set through it land on this
        // modifier's node and not on the nodes already in the package.
        var forwardSelector = new ExactNodeSelector(node);

        // store the triggers
        var conditions = CalculatedValue.Conditions;

        // set the "positional" properties here, since we only need to set them once per package.
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, forwardSelector);

        // Inherit leaves the width unwritten. Any other mode, such as FitToSize in Default, writes
        // a modifier-origin length converted from the modable value; Height below follows the same
        // rule.
        if (Width.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<WidthProperty, ModableLength>(
                ModableLength.FromModableValue(Width),
                forwardSelector,
                PropertyOrigin.Modifier
            );
        }

        if (Height.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<HeightProperty, ModableLength>(
                ModableLength.FromModableValue(Height),
                forwardSelector,
                PropertyOrigin.Modifier
            );
        }

        // Only a manual margin is written. The inherited default of 4 leaves the property unset
        // here.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(
                Margin.Value,
                forwardSelector,
                PropertyOrigin.Modifier
            );
        }

        // Holds the subtree that gets injected: either the bare image node or an adorner that
        // wraps it.
        SyntaxNode workingNode;

        // On the adorner path no alignment properties are set, because position comes from the
        // AdornedControlSettings built from the same placement settings.
        if (LayoutPlacementSettings.UseAdorner)
        {
            var adornerAnnotation = new AdornerSyntaxAnnotation(
                modifierContextOwner,
                AdornedControlSettings.Create(LayoutPlacementSettings)
            );

            // The adorner's two children are the image node and a text-flow node whose data
            // pointer is inherited.
            workingNode = new SyntaxNode(
                adornerAnnotation,
                [
                    node,
                    new SyntaxNode(
                        new TextFlowSyntaxAnnotation(modifierContextOwner, InheritDataPointer.Instance)
                    ),
                ]
            );
        }
        else
        {
            // set the leaf of this package to the node
            workingNode = node;

            // set the alignment
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
                FromPosition(LayoutPlacementSettings.HorizontalPosition),
                forwardSelector,
                PropertyOrigin.Modifier
            );

            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(
                FromPosition(LayoutPlacementSettings.VerticalPosition),
                forwardSelector,
                PropertyOrigin.Modifier
            );
        }

        // iterate them in reverse (this way the first trigger gets the highest priority)
        for (var i = conditions.Length - 1; i >= 0; i--)
        {
            // For three conditions the loop visits indices 2, 1 and then 0, so condition 0 is the
            // last to inject and set its image wherever several conditions match.
            var condition = conditions[i];

            // skip invalid images
            if (condition.Value.ImageKey.IsEmpty)
            {
                // An empty key gives no image: the condition neither injects the node nor sets a
                // property. Default's single condition is skipped this way.
                continue;
            }

            // Combines this condition with the value source's constraint into a selector for the
            // cells where the condition holds.
            var constraintSelector = condition.GetSelector(ValueSource.GetConstraint());

            // create a part of the package based on this modifier
            var forwardCombined = new AllSelector([constraintSelector, forwardSelector]);
            // Injection uses the original selector, so it replaces only nodes that both this
            // modifier and the condition select. The image itself is set through the forward
            // selector, so it reaches only the injected node under that same condition.
            var originalCombined = new AllSelector([constraintSelector, originalSelector]);

            // inject the new node
            package = package.InjectNode(workingNode, originalCombined, InjectionMode.Replace);

            // apply the value
            package = package.SetProperty<ImageProperty, IImageResource>(
                new ImagePropertyValue(
                    condition.Value.ImageKey,
                    PropertyOrigin.Modifier
                ),
                forwardCombined,
                new NotificationTrace(
                    modifierContextOwner,
                    "Failed to find the image referenced",
                    null
                )
            );
        }

        // The ZOrderProperty above was taken from StackIndex, so bumping it gives a modifier
        // applied afterwards a higher z-order value.
        return package.BumpStackIndex(1);
    }

    /// <summary>
    /// Yields one key per condition, empty keys included, since no filtering is applied.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys() =>
        CalculatedValue.Conditions.Select(x => x.Value.ImageKey);

    #region Default data

    /// <summary>
    /// The two-argument constructor leaves UseAdorner and all push flags false, so Default takes
    /// the non-adorner alignment path.
    /// </summary>
    private static readonly LayoutPlacementSettings s_defaultAdornerControlContainer = new(
        AdornerHorizontalPosition.Center,
        AdornerVerticalPosition.Middle
    );

    /// <summary>
    /// Read only by Migrate, as fallback alignments when older data holds no manual alignment.
    /// </summary>
    private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal = ModableValue<
        HorizontalAlignment
    >.Inherit(HorizontalAlignment.Center);

    private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical = ModableValue<
        VerticalAlignment
    >.Inherit(VerticalAlignment.Center);

    /// <summary>
    /// Twelve graphical units of the rectangle kind, used by Default as the manual width and
    /// height.
    /// </summary>
    private static readonly double s_defaultManualValue =
        12d * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);

    /// <summary>
    /// Inherit mode, so Apply does not write it. It is also the migration default for serialized
    /// member 8.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(
        (Thickness)4d
    );

    /// <summary>
    /// Lazy defers construction until Default is first read, and by then the static fields above
    /// are already set.
    /// </summary>
    private static Lazy<ImageConditionalDiscreteModifier> s_default =
        new(() =>
            new ImageConditionalDiscreteModifier(
                ModifierCore.Create(),
                CalculatedValue<CalculatedValueImageContainer>.Create(
                    new CalculatedValueImageContainer(ResourceItemKey.Empty)
                ),
                ValueSource.Empty,
                ModableValue<double, SizeSettingMode>.Create(
                    s_defaultManualValue,
                    SizeSettingMode.FitToSize
                ),
                ModableValue<double, SizeSettingMode>.Create(
                    s_defaultManualValue,
                    SizeSettingMode.FitToSize
                ),
                s_defaultAdornerControlContainer,
                s_defaultMargin
            )
        );

    #endregion

    #region Constructors

    /// <summary>
    /// Width, height and placement are null-checked and throw ArgumentNullException. The other four
    /// arguments are stored as given.
    /// </summary>
    ImageConditionalDiscreteModifier(
        ModifierCore modifierCore,
        CalculatedValue<CalculatedValueImageContainer> calculatedImage,
        ValueSource valueSource,
        ModableValue<double, SizeSettingMode> width,
        ModableValue<double, SizeSettingMode> height,
        LayoutPlacementSettings adornedControlSettings,
        ModableValue<Thickness> margin
    )
    {
        Margin = margin;
        ValueSource = valueSource;
        ModifierCore = modifierCore;
        CalculatedValue = calculatedImage;
        Width = width ?? throw new ArgumentNullException(nameof(width));
        Height = height ?? throw new ArgumentNullException(nameof(height));
        LayoutPlacementSettings =
            adornedControlSettings ?? throw new ArgumentNullException(nameof(adornedControlSettings));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Used only during migration. Any alignment other than Left/Right or Top/Bottom, such as
    /// Center, becomes Center or Middle.
    /// </summary>
    private static AdornerHorizontalPosition FromAlignment(HorizontalAlignment a) =>
        a switch
        {
            HorizontalAlignment.Left => AdornerHorizontalPosition.Left,
            HorizontalAlignment.Right => AdornerHorizontalPosition.Right,
            _ => AdornerHorizontalPosition.Center,
        };

    private static AdornerVerticalPosition FromAlignment(VerticalAlignment a) =>
        a switch
        {
            VerticalAlignment.Top => AdornerVerticalPosition.Top,
            VerticalAlignment.Bottom => AdornerVerticalPosition.Bottom,
            _ => AdornerVerticalPosition.Middle,
        };

    /// <summary>
    /// Used by Apply on the non-adorner path. Every position other than Left/Right or Top/Bottom,
    /// including the edge positions, becomes Center.
    /// </summary>
    private HorizontalAlignment FromPosition(AdornerHorizontalPosition p) =>
        p switch
        {
            AdornerHorizontalPosition.Left => HorizontalAlignment.Left,
            AdornerHorizontalPosition.Right => HorizontalAlignment.Right,
            _ => HorizontalAlignment.Center,
        };

    private VerticalAlignment FromPosition(AdornerVerticalPosition p) =>
        p switch
        {
            AdornerVerticalPosition.Top => VerticalAlignment.Top,
            AdornerVerticalPosition.Bottom => VerticalAlignment.Bottom,
            _ => VerticalAlignment.Center,
        };

    /// <summary>
    /// The explicit interface members forward to the public typed With methods, so callers holding
    /// the interface also get a new instance.
    /// </summary>
    ICalculatedValueProducer<CalculatedValueImageContainer> ICalculatedValueProducer<
        CalculatedValueImageContainer
    >.WithCalculatedValue(CalculatedValue<CalculatedValueImageContainer> calculatedValue) =>
        WithCalculatedValue(calculatedValue);

    IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource) =>
        WithValueSource(valueSource);

    /// <summary>
    /// A reference match returns true. A null argument or a different type fails the pattern check
    /// and returns false. Otherwise all seven members must report data equality.
    /// </summary>
    public bool IsDataEqual(IModifier? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not ImageConditionalDiscreteModifier typed)
        {
            return false;
        }

        return ModifierCore.IsDataEqual(typed.ModifierCore)
            && CalculatedValue.IsDataEqual(typed.CalculatedValue)
            && ValueSource.IsDataEqual(typed.ValueSource)
            && Width.IsDataEqual(typed.Width)
            && Height.IsDataEqual(typed.Height)
            && Margin.IsDataEqual(typed.Margin)
            && LayoutPlacementSettings.IsDataEqual(typed.LayoutPlacementSettings);
    }

    /// <summary>
    /// Each With method copies the other six members into a new instance; this instance is left
    /// unchanged.
    /// </summary>
    public ImageConditionalDiscreteModifier WithCalculatedValue(
        CalculatedValue<CalculatedValueImageContainer> calculatedValue
    ) =>
        new(
            ModifierCore,
            calculatedValue,
            ValueSource,
            Width,
            Height,
            LayoutPlacementSettings,
            Margin
        );

    public ImageConditionalDiscreteModifier WithHeight(ModableValue<double, SizeSettingMode> height) =>
        new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            height,
            LayoutPlacementSettings,
            Margin
        );

    public ImageConditionalDiscreteModifier WithLayoutPlacementSettings(
        LayoutPlacementSettings layoutPlacementSettings
    ) =>
        new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            Height,
            layoutPlacementSettings,
            Margin
        );

    public ImageConditionalDiscreteModifier WithMargin(ModableValue<Thickness> margin) =>
        new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            Height,
            LayoutPlacementSettings,
            margin
        );

    /// <summary>
    /// Returns IModifier rather than the concrete type, unlike the other With methods.
    /// </summary>
    public IModifier WithModifierCore(ModifierCore modifierCore) =>
        new ImageConditionalDiscreteModifier(
            modifierCore,
            CalculatedValue,
            ValueSource,
            Width,
            Height,
            LayoutPlacementSettings,
            Margin
        );

    public ImageConditionalDiscreteModifier WithValueSource(ValueSource valueSource) =>
        new(
            ModifierCore,
            CalculatedValue,
            valueSource,
            Width,
            Height,
            LayoutPlacementSettings,
            Margin
        );

    public ImageConditionalDiscreteModifier WithWidth(ModableValue<double, SizeSettingMode> width) =>
        new(
            ModifierCore,
            CalculatedValue,
            ValueSource,
            width,
            Height,
            LayoutPlacementSettings,
            Margin
        );

    #endregion

    #region Serialization

    /// <summary>
    /// Members are stored by numeric index, and indices 5 and 6 are kept only so that older
    /// alignment data can still be read.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ImageConditionalDiscreteModifier>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<ModifierCore>(0, "ModifierCore");
            RegisterMember<CalculatedValue<CalculatedValueImageContainer>>(1, "CalculatedValue");
            RegisterMember<ValueSource>(2, "ValueSource");

            RegisterMember<ModableValue<double, SizeSettingMode>>(3, "Width");
            RegisterMember<ModableValue<double, SizeSettingMode>>(4, "Height");

            // These old alignment slots are read only in Migrate and converted there; they are not
            // kept as members.
            RegisterMigration<ModableValue<HorizontalAlignment>>(5);
            RegisterMigration<ModableValue<VerticalAlignment>>(6);

            RegisterMember<LayoutPlacementSettings>(7, "LayoutPlacementSettings");
            RegisterMember<ModableValue<Thickness>>(8, "Margin");
        }

        /// <summary>
        /// If member 7 is absent, a placement is rebuilt from the old slots 5 and 6. For example, a
        /// manual Right horizontal alignment with an inherited vertical one gives Right and the
        /// Center fallback, mapped to LayoutPlacementSettings(Right, Middle) without an adorner.
        /// Slots that are absent or not manual fall back to Center.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            if (message.IsExplicitlySet(7) == false)
            {
                var a = s_defaultAligmentHorizontal.Value;
                var b = s_defaultAligmentVertical.Value;

                if (message.IsExplicitlySet(5))
                {
                    var aOld = message.GetMemberValue<ModableValue<HorizontalAlignment>>(5);
                    if (aOld.Mode == SettingMode.Manual)
                    {
                        a = aOld.Value;
                    }
                }

                if (message.IsExplicitlySet(6))
                {
                    var bOld = message.GetMemberValue<ModableValue<VerticalAlignment>>(6);
                    if (bOld.Mode == SettingMode.Manual)
                    {
                        b = bOld.Value;
                    }
                }

                var layout = new LayoutPlacementSettings(FromAlignment(a), FromAlignment(b));
                message.OverwriteValue(7, layout);
            }

            // Data written without member 8 gets the inherited 4-unit margin.
            message.SetMigrationDefaultValue(8, s_defaultMargin);
        }
    }

    #endregion
}
