/*
 * Places an image into a syntax package, replacing the nodes picked by the modifier core's
 * selector. Apply builds a new image node and targets it with an exact selector. It sets the image
 * resource, z-order, and any non-inherited size or margin on it. It then either wraps the image in
 * an adorner together with a text flow node or aligns the image directly, injects the result and
 * bumps the stack index. Instances never change: Default and the With* methods each produce a new
 * one. The nested Serializer stores members in numbered slots and turns older data, which kept
 * separate alignment values in slots 4 and 5, into a placement setting in slot 6.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;
using HorizontalAlignment = Dratanor.Elements.Primitives.HorizontalAlignment;
using VerticalAlignment = Dratanor.Elements.Primitives.VerticalAlignment;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public class SimpleImageModifier : IModifier, IModifierGraphicsProducer, ISyntaxModifier, IResourceDependant
{
    /// <summary>
    /// Rejects null for the placement settings, core, height and width, while imageKey and margin
    /// are stored as given; being private, it is reached through the lazy Default and the With*
    /// copy methods.
    /// </summary>
    private SimpleImageModifier(
        ModifierCore modifierCore,
        ResourceItemKey imageKey,
        ModableValue<double, SizeSettingMode> width,
        ModableValue<double, SizeSettingMode> height,
        LayoutPlacementSettings adornedControlSettings,
        ModableValue<Thickness> margin
    ) {
        LayoutPlacementSettings = adornedControlSettings ?? throw new ArgumentNullException(nameof(adornedControlSettings));
        ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
        Height = height ?? throw new ArgumentNullException(nameof(height));
        Width = width ?? throw new ArgumentNullException(nameof(width));
        ImageKey = imageKey;
        Margin = margin;
    }

    /// <summary>
    /// Centre/middle placement used by Default; its UseAdorner value decides which branch of Apply
    /// the default instance takes.
    /// </summary>
    private static readonly LayoutPlacementSettings s_defaultAdornerControlContainer = new LayoutPlacementSettings(AdornerHorizontalPosition.Center, AdornerVerticalPosition.Middle);

    /// <summary>
    /// Read only by Serializer.Migrate, as the alignment for older data that stored no alignment or
    /// stored a non-Manual one.
    /// </summary>
    private static readonly ModableValue<HorizontalAlignment> s_defaultAligmentHorizontal = ModableValue<HorizontalAlignment>.Inherit(HorizontalAlignment.Center);
    private static readonly ModableValue<VerticalAlignment> s_defaultAligmentVertical = ModableValue<VerticalAlignment>.Inherit(VerticalAlignment.Center);

    /// <summary>
    /// Twelve rectangle graphical units, used as the stored number for Default's width and height.
    /// </summary>
    private static readonly double s_defaultManualValue = 12 * SizeCalculation.CalculateGraphicalUnitSize(GraphicsKind.Rectangle);
    /// <summary>
    /// Inherit mode means Apply sets no margin for it (only Manual is applied), and Migrate also
    /// uses it as the fallback for data lacking slot 7.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4d);

    /// <summary>
    /// Used by Migrate to turn old alignments into placements; any value other than Left or Right
    /// becomes Center, and the vertical overload below maps anything but Top or Bottom to Middle.
    /// </summary>
    private static AdornerHorizontalPosition FromAlignment(HorizontalAlignment a) {
        return a switch {
            HorizontalAlignment.Left => AdornerHorizontalPosition.Left,
            HorizontalAlignment.Right => AdornerHorizontalPosition.Right,
            _ => AdornerHorizontalPosition.Center
        };
    }

    private static AdornerVerticalPosition FromAlignment(VerticalAlignment a) {
        return a switch {
            VerticalAlignment.Top => AdornerVerticalPosition.Top,
            VerticalAlignment.Bottom => AdornerVerticalPosition.Bottom,
            _ => AdornerVerticalPosition.Middle
        };
    }

    /// <summary>
    /// The empty image key makes Apply skip the image property for the default instance, and both
    /// sizes start in FitToSize mode, so Apply does set width and height for it.
    /// </summary>
    private static Lazy<SimpleImageModifier> s_default = new Lazy<SimpleImageModifier>(() => new SimpleImageModifier(
        modifierCore: ModifierCore.Create(),
        imageKey: ResourceItemKey.Empty,
        width: ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.FitToSize),
        height: ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.FitToSize),
        adornedControlSettings: s_defaultAdornerControlContainer,
        margin: s_defaultMargin
    ));

    /// <summary>
    /// Inverse of FromAlignment, used by Apply only when no adorner is used; unknown positions map
    /// to Center.
    /// </summary>
    private HorizontalAlignment FromPosition(AdornerHorizontalPosition p) {
        return p switch {
            AdornerHorizontalPosition.Left => HorizontalAlignment.Left,
            AdornerHorizontalPosition.Right => HorizontalAlignment.Right,
            _ => HorizontalAlignment.Center
        };
    }

    private VerticalAlignment FromPosition(AdornerVerticalPosition p) {
        return p switch {
            AdornerVerticalPosition.Top => VerticalAlignment.Top,
            AdornerVerticalPosition.Bottom => VerticalAlignment.Bottom,
            _ => VerticalAlignment.Center
        };
    }

    public ISyntaxPackage Apply(ISyntaxPackage package) {
        // The context owner carries the core's key into every annotation and notification created
        // below, tying them to this modifier.
        var contextOwner = new ModifierContextOwner(ModifierCore.Key);
        var nodeSelector = ModifierCore.GetSelector();
        // The exact selector matches only this new node, so the property calls that follow touch
        // the image and nothing already in the package.
        var imageNode = new SyntaxNode(new ImageSyntaxAnnotation(contextOwner, InheritDataPointer.Instance));
        var imageSelector = new ExactNodeSelector(imageNode);

        // With an empty key no image property is set at all; otherwise the trace supplies the
        // message reported when the resource cannot be found.
        if (!ImageKey.IsEmpty) {
            package = package.SetProperty<ImageProperty, IImageResource>(new ImagePropertyValue(ImageKey, PropertyOrigin.Modifier), imageSelector, new NotificationTrace(contextOwner, "Failed to find the image used", null));
        }

        //we need to make sure the image is on top
        package = package.SetProperty<ZOrderProperty, int>(
            package.StackIndex, imageSelector, PropertyOrigin.Modifier
        );

        // Width and height are written only when their mode is not Inherit, leaving inherited
        // sizes to whatever the package already holds.
        if (Width.Mode != SizeSettingMode.Inherit)
            package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), imageSelector, PropertyOrigin.Modifier);

        if (Height.Mode != SizeSettingMode.Inherit)
            package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.FromModableValue(Height), imageSelector, PropertyOrigin.Modifier);

        // Only Manual margins are written; for example the default margin of 4 in Inherit mode
        // adds no MarginProperty.
        if (Margin.Mode == SettingMode.Manual)
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, imageSelector, PropertyOrigin.Modifier);

        SyntaxNode newNode;

        // With an adorner, the image and a text flow node become children of an adorner node
        // carrying the placement settings, and no alignment properties are set on the image.
        if (LayoutPlacementSettings.UseAdorner) {
            var adornerNode = new SyntaxNode(
                new AdornerSyntaxAnnotation(contextOwner, AdornedControlSettings.Create(LayoutPlacementSettings)),
                [imageNode, new SyntaxNode(new TextFlowSyntaxAnnotation(contextOwner, InheritDataPointer.Instance))]
            );
            newNode = adornerNode;
        } else {
            // Without an adorner the image node itself is injected, so its placement is expressed
            // through alignment properties instead.
            newNode = imageNode;

            //and we apply the alignment values to the image
            package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(FromPosition(LayoutPlacementSettings.HorizontalPosition)
                , imageSelector, PropertyOrigin.Modifier);


            package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(FromPosition(LayoutPlacementSettings.VerticalPosition)
                , imageSelector, PropertyOrigin.Modifier);
        }

        package = package.InjectNode(newNode, nodeSelector, InjectionMode.Replace);
        package = package.BumpStackIndex(1);
        // The injection above replaces the core-selected nodes with newNode; the bump means the
        // next image modifier applied to this package reads a stack index one higher, e.g. z-order
        // 3 here, 4 there, keeping it above this one.
        return package;
    }

    /// <summary>
    /// Built once on first access and shared afterwards.
    /// </summary>
    public static SimpleImageModifier Default {
        get => s_default.Value;
    }

    public FilterDomain AvailableDomains {
        get => FilterDomain.Cells;
    }

    public AbstractIcons Icon {
        get => AbstractIcons.SimpleImage;
    }

    public ResourceItemKey ImageKey { get; }
    public LayoutPlacementSettings LayoutPlacementSettings { get; }
    public ModableValue<Thickness> Margin { get; }
    public ModifierCore ModifierCore { get; }
    public ModableValue<double, SizeSettingMode> Height { get; }
    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// Yields ImageKey even when it is empty, always exactly one key.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys() {
        yield return ImageKey;
    }

    /// <summary>
    /// True for the same instance, false for other modifier types, otherwise all six stored values
    /// must match by their own data comparisons.
    /// </summary>
    public bool IsDataEqual(IModifier other) {
        if (ReferenceEquals(this, other)) {
            return true;
        }

        if (other is not SimpleImageModifier simpleImageModifier) {
            return false;
        }

        return ModifierCore.IsDataEqual(simpleImageModifier.ModifierCore)
            && ImageKey.Equals(simpleImageModifier.ImageKey)
            && Width.IsDataEqual(simpleImageModifier.Width)
            && Margin.IsDataEqual(simpleImageModifier.Margin)
            && Height.IsDataEqual(simpleImageModifier.Height)
            && LayoutPlacementSettings.IsDataEqual(simpleImageModifier.LayoutPlacementSettings);
    }

    /// <summary>
    /// Each With* method copies every other value and returns a new instance, leaving this one
    /// unchanged.
    /// </summary>
    public SimpleImageModifier WithHeight(ModableValue<double, SizeSettingMode> height) => new SimpleImageModifier(ModifierCore, ImageKey, Width, height, LayoutPlacementSettings, Margin);

    public SimpleImageModifier WithImageKey(ResourceItemKey imageKey) => new SimpleImageModifier(ModifierCore, imageKey, Width, Height, LayoutPlacementSettings, Margin);

    public SimpleImageModifier WithLayoutPlacementSettings(LayoutPlacementSettings layoutPlacementSettings) => new SimpleImageModifier(ModifierCore, ImageKey, Width, Height, layoutPlacementSettings, Margin);

    public SimpleImageModifier WithMargin(ModableValue<Thickness> margin) => new SimpleImageModifier(ModifierCore, ImageKey, Width, Height, LayoutPlacementSettings, margin);

    public IModifier WithModifierCore(ModifierCore modifierCore) => new SimpleImageModifier(modifierCore, ImageKey, Width, Height, LayoutPlacementSettings, Margin);

    public SimpleImageModifier WithWidth(ModableValue<double, SizeSettingMode> width) => new SimpleImageModifier(ModifierCore, ImageKey, width, Height, LayoutPlacementSettings, Margin);

    /// <summary>
    /// Slots 4 and 5 hold no current member; they are registered only as migration types for older
    /// data, which is why numbering jumps from Height to LayoutPlacementSettings.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<SimpleImageModifier>
    {
        protected override void Configure() {
            SkipConstructor = true;

            RegisterMember(0, nameof(ModifierCore));
            RegisterMember(1, nameof(ImageKey));
            RegisterMember(2, nameof(Width));
            RegisterMember(3, nameof(Height));

            RegisterMigration<ModableValue<HorizontalAlignment>>(4);
            RegisterMigration<ModableValue<VerticalAlignment>>(5);

            RegisterMember(6, nameof(LayoutPlacementSettings));
            RegisterMember(7, nameof(Margin));
        }

        /// <summary>
        /// Older data is recognised by slot 6 never having been written, and only then are slots 4
        /// and 5 consulted.
        /// </summary>
        protected override void Migrate(IMigrationMessage message) {
            //when deserializing without this member, we know it is old version so we migrate the 
            //previously used alignment stuff
            if (!message.IsExplicitlySet(6)) {
                // Starts from centre/centre so a missing or non-Manual old alignment still yields
                // a centred placement.
                var x = s_defaultAligmentHorizontal.Value;
                var y = s_defaultAligmentVertical.Value;

                // An old Inherit value is ignored and keeps the centre default; only Manual values
                // carry over.
                if (message.IsExplicitlySet(4)) {
                    var xValue = message.GetMemberValue<ModableValue<HorizontalAlignment>>(4);
                    if (xValue.Mode == SettingMode.Manual)
                        x = xValue.Value;
                }

                if (message.IsExplicitlySet(5)) {
                    var yValue = message.GetMemberValue<ModableValue<VerticalAlignment>>(5);
                    if (yValue.Mode == SettingMode.Manual)
                        y = yValue.Value;
                }

                // For example, old Manual Right with no vertical value gives Right and Middle.
                var layoutPlacementSetting = new LayoutPlacementSettings(FromAlignment(x), FromAlignment(y));

                message.OverwriteValue(6, layoutPlacementSetting);
            }

            // Data written before margins existed gets the inherited margin of 4.
            message.SetMigrationDefaultValue(7, s_defaultMargin);
        }
    }
}
