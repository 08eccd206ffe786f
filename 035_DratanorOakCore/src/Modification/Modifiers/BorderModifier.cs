/*
 * Describes one border setting (colour, line preset, thickness and the sides chosen by
 * BorderSwitch) and writes it into a syntax package. Apply builds one selector from the switch and
 * the modifier core's selector. It then writes z-order, visibility, colour, thickness and line
 * style onto that selector, reassigning package after each SetProperty, and ends by bumping the
 * stack index by one. The With methods return copies through the private constructor, and the
 * nested Serializer stores the fields by fixed slot.
 */
using System;
using Dratanor.Data.Helpers;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Migrators;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
    public sealed class BorderModifier : IModifier, ISyntaxModifier
    {
        //Static
        public static BorderModifier Default
        {
            get { return s_default.Value; }
        }

        /// <summary>
        /// Built on first access to Default and shared after that. The colour is fully opaque with
        /// 70 in each of red, green and blue, the line is the repository's default key and the
        /// thickness is 1.0.
        /// </summary>
        private static Lazy<BorderModifier> s_default = new Lazy<BorderModifier>(() =>
        {
            return new BorderModifier(ModifierCore.Create(),
                ColorPointer.FromArgb(255, 70, 70, 70),
                LinePresetRepository.DefaultKey,
                1.0,
                BorderSwitch.Default);
        });

        //Private constructor
        private BorderModifier(ModifierCore modifierCore, IColorPointer color,
            Key lineKey, double thickness, BorderSwitch borderSwitch)
        {
            // Every reference argument is rejected when null, so an instance made here always has
            // a core, colour, line key and switch. Thickness is taken as given, with no range
            // check.
            ModifierCore = modifierCore ?? throw new ArgumentNullException(nameof(modifierCore));
            Color = color ?? throw new ArgumentNullException(nameof(color));
            LineKey = lineKey ?? throw new ArgumentNullException(nameof(lineKey));
            Thickness = thickness;
            BorderSwitch = borderSwitch ?? throw new ArgumentNullException(nameof(borderSwitch));
        }

        //Properties
        public FilterDomain AvailableDomains => FilterDomain.Cells;
        public BorderSwitch BorderSwitch { get; }
        public IColorPointer Color { get; }
        public AbstractIcons Icon { get { return AbstractIcons.BordersAndShading; } }
        public Key LineKey { get; }
        public ModifierCore ModifierCore { get; }
        public double Thickness { get; }

        //Methods
        public ISyntaxPackage Apply(ISyntaxPackage package)
        {
            //Return if border switch is none
            if (BorderSwitch.IsNone)
            {
                // Returning here skips every property write and the final BumpStackIndex(1), so
                // the next modifier sees the same stack index. Otherwise the z-order written below
                // is the stack index as it stands before that bump.
                return package;
            }

            //TraceReference
            var traceReference = new ModifierContextOwner(ModifierCore.Key);

            //Selector
            AllSelector selector = BorderModule.GetBorderSelector(BorderSwitch, ModifierCore.GetSelector());

            //Color
            var borderColorValue = new ColorPropertyValue(Color, PropertyOrigin.Modifier);

            //Line
            Line line = new LineKeyValue(LineKey, PropertyOrigin.Modifier).ToLine();

            //Bump z-order
            package = package.SetProperty<SyntaxStructure.Properties.ZOrderProperty, int>(package.StackIndex, selector, PropertyOrigin.Modifier);

            //IsVisible
            package = package.SetProperty<SyntaxStructure.Properties.BorderVisibilityProperty, bool>(true, selector, PropertyOrigin.Modifier);

            //Color
            package = package.SetProperty<SyntaxStructure.Properties.BorderColorProperty, Color>(
                borderColorValue,
                selector,
                new NotificationTrace(traceReference, "Failed to get the color referenced", null));

            //Thickness
            package = package.SetProperty<SyntaxStructure.Properties.BorderThicknessProperty, double>(Thickness, selector, PropertyOrigin.Modifier);

            //BorderLineStyle
            package = package.SetProperty<SyntaxStructure.Properties.BorderLineStyleProperty, BorderLineStyle>(StyleHelper.GetStyleFromLine(line), selector, PropertyOrigin.Modifier);

            //Bump
            return package.BumpStackIndex(1);
        }

        /// <summary>
        /// Matches only another BorderModifier whose core matches by IsDataEqual and whose colour,
        /// switch, thickness and line key are equal. Null and other modifier types give false.
        /// Thickness is compared exactly, so 1.0 and 1.0000001 differ.
        /// </summary>
        public bool IsDataEqual(IModifier other)
        {
            if (ReferenceEquals(this, other))
                return true;

            var otherModifier = other as BorderModifier;
            if (otherModifier is null)
                return false;

            return   ModifierCore.IsDataEqual(otherModifier.ModifierCore)
                      && Color.Equals(otherModifier.Color)
                      && Thickness == otherModifier.Thickness
                      && BorderSwitch.Equals(otherModifier.BorderSwitch)
                      && LineKey == otherModifier.LineKey;
        }

        /// <summary>
        /// Each With method except WithColor allocates a new instance even when the value is
        /// unchanged. A null argument throws ArgumentNullException from the constructor.
        /// </summary>
        public BorderModifier WithBorderSwitch(BorderSwitch borderSwitch)
        {
            return new BorderModifier(ModifierCore, Color, LineKey, Thickness, borderSwitch);
        }

        public BorderModifier WithColor(IColorPointer color)
        {
            // Gives back this same reference when the new pointer equals the current one by
            // Equals, so callers cannot count on a fresh object.
            return Color.Equals(color) ? this : new BorderModifier(ModifierCore, color, LineKey, Thickness, BorderSwitch);
        }

        public BorderModifier WithLine(Key lineKey)
        {
            return new BorderModifier(ModifierCore, Color, lineKey, Thickness, BorderSwitch);
        }

        public IModifier WithModifierCore(ModifierCore modifierCore)
        {
            return new BorderModifier(modifierCore, Color, LineKey, Thickness, BorderSwitch);
        }

        public BorderModifier WithThickness(double thickness)
        {
            return new BorderModifier(ModifierCore, Color, LineKey, thickness, BorderSwitch);
        }

        //Serializer
        public sealed class Serializer : CompositeSerializer<BorderModifier>
        {
            protected override void Configure()
            {
                SkipConstructor = true;

                // Slot 1 has no member name and is registered only as a Color migration.
                RegisterMember<ModifierCore>(0, nameof(Oak.Core.Modification.Modifiers.BorderModifier.ModifierCore));
                RegisterMigration<Color>(1);
                RegisterMember<double>(2, nameof(Oak.Core.Modification.Modifiers.BorderModifier.Thickness));
                RegisterMember<BorderSwitch>(3, nameof(Oak.Core.Modification.Modifiers.BorderModifier.BorderSwitch));
                RegisterMember<Key>(4, nameof(Oak.Core.Modification.Modifiers.BorderModifier.LineKey));
                RegisterMember<IColorPointer>(5, nameof(Oak.Core.Modification.Modifiers.BorderModifier.Color));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Hands slot 1, typed Color, and slot 5, typed IColorPointer, to
                // ColorPointerMigrator. Slot 5 is where the Color property is registered as a
                // member.
                ColorPointerMigrator.Migrate<Color, IColorPointer>(message, 1, 5);
            }
        }
    }
}
