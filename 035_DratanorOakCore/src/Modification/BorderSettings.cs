    /*
     * Holds an immutable pair of border colour and thickness, each a ModableValue that may
     * inherit. Create() with no arguments gives inherited values for both, and WithColor and
     * WithThickness return new instances with one value replaced. IsDataEqual compares the two
     * values by data, not by reference, and the nested Serializer writes them as indexed members.
     */
    using Dratanor.Data.Exceptions;
    using Dratanor.Data.Infrastructure;
    using Dratanor.Library;
    using Dratanor.Serialization.Composites;
    using Dratanor.Serialization;
    using Grunt.Chromatics;

    namespace Dratanor.Oak.Core.Modification;

    public sealed class BorderSettings : IDataEquatable<BorderSettings>
    {
        public static BorderSettings Create()
        {
            return Create(ModableValue<Color>.Inherit(), ModableValue<double>.Inherit());
        }

        public static BorderSettings Create(ModableValue<Color> color, ModableValue<double> thickness)
        {
            return new BorderSettings(color, thickness);
        }

        private BorderSettings(ModableValue<Color> color, ModableValue<double> thickness)
        {
            // Every instance, including those made by WithColor and WithThickness, passes through
            // here, so a null value throws ArgumentNullException.
            Color = color ?? throw new ArgumentNullException(nameof(color));
            Thickness = thickness ?? throw new ArgumentNullException(nameof(thickness));
        }

        public ModableValue<Color> Color { get; }

        public ModableValue<double> Thickness { get; }

        public bool IsDataEqual(BorderSettings? other)
        {
            if (ReferenceEquals(this,other)) return true;
            // A null argument is never data-equal to an instance.
            if (other is not { } item) return false;
            return Color.IsDataEqual(item.Color) && Thickness.IsDataEqual(item.Thickness);
        }

        public BorderSettings WithColor(ModableValue<Color> color)
        {
            return new BorderSettings(color, Thickness);
        }

        public BorderSettings WithThickness(ModableValue<double> thickness)
        {
            return new BorderSettings(Color, thickness);
        }

        #region Serializer

        public sealed class Serializer : CompositeSerializer<BorderSettings>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                // The indices 0 and 1 fix each member's serialized position, separate from its
                // name.
                RegisterMember<ModableValue<Color>>(0, "Color");
                RegisterMember<ModableValue<double>>(1, "Thickness");
            }
        }

        #endregion
    }
