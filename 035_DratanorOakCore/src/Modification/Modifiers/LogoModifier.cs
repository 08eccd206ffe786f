/*
 * Immutable settings that place an image in matching cells, turned into syntax edits by Apply.
 * Apply builds an image node tied to the value source's data pointer and sets its z-order, size,
 * margin and alignment. Then, for each condition that names an image, it injects that node (or an
 * adorner wrapper around it) in place of the targets matched by both the condition and the
 * modifier's selector, and binds the condition's image to it. Every With method returns a new
 * instance that copies all seven values except the one replaced. The nested Serializer registers
 * the same seven members under fixed ids.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;
using HorizontalAlignment = Dratanor.Elements.Primitives.HorizontalAlignment;
using VerticalAlignment = Dratanor.Elements.Primitives.VerticalAlignment;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    /// <summary>
    ///     Settings for a logo modifier
    /// </summary>
    public sealed class LogoModifier:
        IValueSourceProvider,
        IModifierGraphicsProducer,
        ICalculatedValueProducer<CalculatedValueImageContainer>,
        ISyntaxModifier,
        IResourceDependant
    {
        /// <summary>
        /// Default placement used by Default: centred horizontally and in the middle vertically.
        /// </summary>
        private static readonly LayoutPlacementSettings s_defaultAdornerControlContainer = new(
            AdornerHorizontalPosition.Center,
            AdornerVerticalPosition.Middle
        );
        /// <summary>
        /// Twelve graphical units of a rectangle as computed by SizeCalculation; Default pairs this
        /// number with FitToSize mode for both width and height.
        /// </summary>
        private static readonly double s_defaultManualValue = 12
                                                              * SizeCalculation.CalculateGraphicalUnitSize(
                                                                  GraphicsKind.Rectangle
                                                              );
        /// <summary>
        /// Default margin is in Inherit mode with value 4; Apply only writes a margin in Manual
        /// mode, so Default adds no margin property.
        /// </summary>
        private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4);

        #region Default
        /// <summary>
        /// Built on first access to Default, so the static fields above are already assigned. Its
        /// calculated value holds an empty image key, so Apply on Default injects no node until a
        /// condition gets a real key.
        /// </summary>
        private static Lazy<LogoModifier> s_default
            = new(() => new LogoModifier(
                      ModifierCore.Create(),
                      CalculatedValue<CalculatedValueImageContainer>.Create(new CalculatedValueImageContainer(ResourceItemKey.Empty)),
                      ValueSource.Empty,
                      ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.FitToSize),
                      ModableValue<double, SizeSettingMode>.Create(s_defaultManualValue, SizeSettingMode.FitToSize),
                      s_defaultAdornerControlContainer,
                      s_defaultMargin
                  )
            );
        /// <summary>
        ///     Gets an instance of the settings with default configuration.
        /// </summary>
        public static LogoModifier Default
        {
            // Every caller gets the same instance; all its properties are get-only.
            get => s_default.Value;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Private, so instances come from Default, the With methods or the serializer. Width,
        /// height and placement throw on null; the core, calculated value, value source and margin
        /// are stored as given.
        /// </summary>
        private LogoModifier(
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
            LayoutPlacementSettings = adornedControlSettings ?? throw new ArgumentNullException(nameof(adornedControlSettings));
        }
        #endregion

        /// <inheritdoc />
        public FilterDomain AvailableDomains => FilterDomain.Cells;

        /// <inheritdoc />
        public CalculatedValue<CalculatedValueImageContainer> CalculatedValue { get; }

        /// <summary>
        ///     Gets the height of the image.
        /// </summary>
        public ModableValue<double, SizeSettingMode> Height { get; }

        /// <inheritdoc />
        public AbstractIcons Icon => AbstractIcons.ImageAsset;

        /// <summary>
        ///     Gets the layout placement settings.
        /// </summary>
        public LayoutPlacementSettings LayoutPlacementSettings { get; }

        /// <summary>
        ///     Gets the margin. (left, top, right, bottom)
        /// </summary>
        public ModableValue<Thickness> Margin { get; }

        /// <inheritdoc />
        public ModifierCore ModifierCore { get; }

        /// <inheritdoc/>
        public ValueSource ValueSource { get; }

        /// <summary>
        ///     Gets the width.
        /// </summary>
        public ModableValue<double, SizeSettingMode> Width { get; }

        #region Methods

        /// <summary>
        /// Any value other than Left or Right, including Center, maps to a centred alignment; the
        /// vertical overload below does the same for Top and Bottom.
        /// </summary>
        HorizontalAlignment FromPosition(AdornerHorizontalPosition p) => p switch
        {
            AdornerHorizontalPosition.Left => HorizontalAlignment.Left,
            AdornerHorizontalPosition.Right => HorizontalAlignment.Right,
            _ => HorizontalAlignment.Center
        };
        VerticalAlignment FromPosition(AdornerVerticalPosition p) => p switch
        {
            AdornerVerticalPosition.Top => VerticalAlignment.Top,
            AdornerVerticalPosition.Bottom => VerticalAlignment.Bottom,
            _ => VerticalAlignment.Center
        };

        /// <summary>
        /// Explicit interface members forward to the public With methods, which return the concrete
        /// LogoModifier type.
        /// </summary>
        ICalculatedValueProducer<CalculatedValueImageContainer> ICalculatedValueProducer<CalculatedValueImageContainer>.WithCalculatedValue(
            CalculatedValue<CalculatedValueImageContainer> calculatedValue
        ) => WithCalculatedValue(calculatedValue);
        IValueSourceProvider IValueSourceProvider.WithValueSource(ValueSource valueSource) => WithValueSource(valueSource);

        /// <inheritdoc />
        public ISyntaxPackage Apply(
            ISyntaxPackage package
        )
        {
            // One context owner, keyed by this modifier, is shared by every annotation and the
            // notification trace made in this call, so all of them are attributed to this
            // modifier.
            ModifierContextOwner contextOwner = new(ModifierCore.Key);
            SyntaxNode imageNode = new(
                new ImageSyntaxAnnotation(
                    contextOwner,
                    ValueSource.GetDataPointer()
                )
            );
            // primarySelector picks the modifier's targets, where nodes get injected; selector
            // picks only the new image node, where properties are written.
            var primarySelector = ModifierCore.GetSelector();
            ExactNodeSelector selector = new(imageNode);
            // The z-order written next is the package's current stack index, which the
            // BumpStackIndex call at the end raises by one for the modifiers that run after this
            // one.
            var conditions = CalculatedValue.Conditions;
            package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, selector);

            // Size

            if(Width.Mode != SizeSettingMode.Inherit)
            {
                package = package.SetProperty<WidthProperty, ModableLength>(
                    ModableLength.FromModableValue(Width),
                    selector,
                    PropertyOrigin.Modifier
                );
            }
            // Inherit mode leaves the dimension unset so the node keeps what it inherits; any
            // other mode is converted by ModableLength.FromModableValue. The width block above
            // follows the same rule.
            if(Height.Mode != SizeSettingMode.Inherit)
            {
                package = package.SetProperty<HeightProperty, ModableLength>(
                    ModableLength.FromModableValue(Height),
                    selector,
                    PropertyOrigin.Modifier
                );
            }

            // Margin

            if(Margin.Mode == SettingMode.Manual)
            {
                package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, selector, PropertyOrigin.Modifier);
            }

            // Position

            SyntaxNode graphicsImageAnchor;

            // With an adorner, placement travels inside the adorner annotation and no alignment is
            // set; without one, the node is aligned directly.
            if(LayoutPlacementSettings.UseAdorner)
            {
                AdornerSyntaxAnnotation adornerAnnotation = new(
                    contextOwner,
                    AdornedControlSettings.Create(LayoutPlacementSettings)
                );

                // The injected anchor wraps the image node together with a text-flow node that
                // inherits its data pointer, both under the adorner annotation.
                graphicsImageAnchor = new SyntaxNode(
                    adornerAnnotation,
                    [
                        imageNode,
                        new SyntaxNode(
                            new TextFlowSyntaxAnnotation(
                                contextOwner,
                                InheritDataPointer.Instance
                            )
                        ),
                    ]
                );
            }
            else
            {
                // Here the image node itself is injected, and the two FromPosition overloads turn
                // the stored positions into alignment properties on it.
                graphicsImageAnchor = imageNode;
                package = package.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(
                    FromPosition(LayoutPlacementSettings.HorizontalPosition),
                    selector,
                    PropertyOrigin.Modifier
                );
                package = package.SetProperty<VerticalAlignmentProperty, VerticalAlignment>(
                    FromPosition(LayoutPlacementSettings.VerticalPosition),
                    selector,
                    PropertyOrigin.Modifier
                );
            }

            // Source

            // Important for the later evaluation order to we apply the conditions from the back to the front.
            for(var i = conditions.Length - 1; i >= 0; i--)
            {
                // Walking backwards: for conditions [A, B, C] the edits are made in the order C,
                // B, A.
                var condition = conditions[i];
                // A condition with an empty image key produces neither an injection nor an image
                // property.
                if(!condition.Value.ImageKey.IsEmpty)
                {
                    // The condition's selector is built against the value source's constraint and
                    // combined twice: with the image node for the image property, and with the
                    // modifier's targets for the injection.
                    var conditionalSelector = condition.GetSelector(ValueSource.GetConstraint());
                    AllSelector imageSelector = new(
                        conditionalSelector,
                        selector
                    );
                    // The same anchor node is injected for every condition; only the image
                    // property differs per condition, through imageSelector. The trace message is
                    // reported when the key's image cannot be found.
                    AllSelector anchorInjectionSelector = new(
                        conditionalSelector,
                        primarySelector
                    );
                    package = package.InjectNode(graphicsImageAnchor, anchorInjectionSelector, InjectionMode.Replace);
                    package = package.SetProperty<ImageProperty, IImageResource>(
                        new ImagePropertyValue(
                            condition.Value.ImageKey,
                            PropertyOrigin.Modifier
                        ),
                        imageSelector,
                        new NotificationTrace(
                            contextOwner,
                            "Failed to find the image referenced"
                        )
                    );
                }
            }
            // Raises the stack index so the next modifier's nodes get a higher z-order than this
            // one's.
            return package.BumpStackIndex(1);
        }

        /// <inheritdoc />
        public IEnumerable<ResourceItemKey> GetResourceKeys() => CalculatedValue.Conditions.Select(x => x.Value.ImageKey);

        /// <inheritdoc />
        public bool IsDataEqual(IModifier other)
        {
            // Same reference is equal without comparing members.
            if(ReferenceEquals(this, other))
            {
                return true;
            }

            // Any other modifier type, or null, is never equal.
            if(other is not LogoModifier that)
            {
                return false;
            }

            // Compares all seven members by data, stopping at the first mismatch.
            return ModifierCore.IsDataEqual(that.ModifierCore)
                   && CalculatedValue.IsDataEqual(that.CalculatedValue)
                   && ValueSource.IsDataEqual(that.ValueSource)
                   && Width.IsDataEqual(that.Width)
                   && Height.IsDataEqual(that.Height)
                   && Margin.IsDataEqual(that.Margin)
                   && LayoutPlacementSettings.IsDataEqual(that.LayoutPlacementSettings);
        }

        /// <inheritdoc />
        public LogoModifier WithCalculatedValue(CalculatedValue<CalculatedValueImageContainer> calculatedValue)
            => new LogoModifier(ModifierCore, calculatedValue, ValueSource, Width, Height, LayoutPlacementSettings, Margin);

        /// <inheritdoc/>
        public LogoModifier WithHeight(
            ModableValue<double, SizeSettingMode> height
        ) => new LogoModifier(ModifierCore, CalculatedValue, ValueSource, Width, height, LayoutPlacementSettings, Margin);

        /// <inheritdoc />
        public LogoModifier WithLayoutPlacementSettings(LayoutPlacementSettings layoutPlacementSettings)
            => new LogoModifier(ModifierCore, CalculatedValue, ValueSource, Width, Height, layoutPlacementSettings, Margin);

        /// <inheritdoc />
        public LogoModifier WithMargin(ModableValue<Thickness> margin)
            => new LogoModifier(ModifierCore, CalculatedValue, ValueSource, Width, Height, LayoutPlacementSettings, margin);

        /// <inheritdoc />
        public IModifier WithModifierCore(ModifierCore modifierCore)
            => new LogoModifier(modifierCore, CalculatedValue, ValueSource, Width, Height, LayoutPlacementSettings, Margin);

        /// <inheritdoc />
        public LogoModifier WithValueSource(ValueSource valueSource)
            => new LogoModifier(ModifierCore, CalculatedValue, valueSource, Width, Height, LayoutPlacementSettings, Margin);

        /// <summary>
        ///     Creates a new instance of the logo modifier with the specified width.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <returns>Logo modifier.</returns>
        public LogoModifier WithWidth(ModableValue<double, SizeSettingMode> width)
            => new LogoModifier(ModifierCore, CalculatedValue, ValueSource, width, Height, LayoutPlacementSettings, Margin);
        #endregion
        #region Serializer

        /// <summary>
        ///     Serializes or deserializes <see cref="LogoModifier" />
        ///     streams.
        /// </summary>
        public sealed class Serializer:
            CompositeSerializer<LogoModifier>
        {
            /// <inheritdoc />
            protected override void Configure()
            {
                // The constructor is skipped on read, and each of the seven members is bound to
                // its own fixed id from 0x000 to 0x006.
                SkipConstructor = true;
                RegisterMember<ModifierCore>(0x000, nameof(ModifierCore));
                RegisterMember<CalculatedValue<CalculatedValueImageContainer>>(0x001, nameof(CalculatedValue));
                RegisterMember<ValueSource>(0x002, nameof(ValueSource));
                RegisterMember<ModableValue<double, SizeSettingMode>>(0x003, nameof(Width));
                RegisterMember<ModableValue<double, SizeSettingMode>>(0x004, nameof(Height));
                RegisterMember<LayoutPlacementSettings>(0x005, nameof(LayoutPlacementSettings));
                RegisterMember<ModableValue<Thickness>>(0x006, nameof(Margin));
            }
        }
        #endregion
    }
}
