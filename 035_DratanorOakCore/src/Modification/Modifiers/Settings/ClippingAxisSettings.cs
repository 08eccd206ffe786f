/*
 * Holds the line color, line type key and thickness drawn for an axis clipping border, as an
 * immutable value. Each With method returns a new instance through the null-checking constructor.
 * IsDataEqual compares all three values, and the nested Serializer converts an old plain Color
 * member into the pointer-based color.
 */
using Dratanor.Library.Serializable.References;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.Core.Modification.Modifiers.Settings
{
    public sealed class ClippingAxisSettings : IDataEquatable<ClippingAxisSettings>
    {
        /// <summary>
        /// Builds a new instance on every get, using the default clipping line color from
        /// ClippingAxisStyle and a thickness of 1.0.
        /// </summary>
        public static ClippingAxisSettings Default
        {
            get
            {
                return new ClippingAxisSettings(
                    ColorPointer.FromColor(ClippingAxisStyle.Default.LineColor),
                    Key.FromInt32(2),
                    1.0);
            }
        }

        public ClippingAxisSettings(IColorPointer lineColor, Key lineKey, double lineThickness)
        {
            // Color and line type are required and throw on null. Thickness is stored without any
            // range check.
            LineColor = lineColor ?? throw new ArgumentNullException(nameof(lineColor));
            LineTypeKey = lineKey ?? throw new ArgumentNullException(nameof(lineKey));
            LineThickness = lineThickness;
        }

        public IColorPointer LineColor { get; }
        public double LineThickness { get; }
        public Key LineTypeKey { get; }

        public bool IsDataEqual(ClippingAxisSettings? other)
        {
            if (ReferenceEquals(this, other)) return true;
            if (other is not ClippingAxisSettings o) return false;

            // Thickness is compared with IsCloseTo rather than ==, so values that differ only by
            // rounding count as equal. Color is compared with Equals and the key with ==.
            return (LineColor.Equals(o.LineColor) && LineTypeKey == o.LineTypeKey && LineThickness.IsCloseTo(o.LineThickness));
        }

        public ClippingAxisSettings WithLineColor(IColorPointer fill) => new ClippingAxisSettings(fill, LineTypeKey, LineThickness);

        public ClippingAxisSettings WithLineThickness(double lineThickness) => new ClippingAxisSettings(LineColor, LineTypeKey, lineThickness);

        public ClippingAxisSettings WithLineType(Key lineKey) => new ClippingAxisSettings(LineColor, lineKey, LineThickness);

        public sealed class Serializer : CompositeSerializer<ClippingAxisSettings>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMigration<global::Grunt.Chromatics.Color>(0);
                RegisterMember<Key>(1, nameof(LineTypeKey));
                RegisterMember<IColorPointer>(2, nameof(LineColor));
                RegisterMember<double>(3, nameof(LineThickness));
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Moves the retired Color at member 0 into pointer member 2. A missing thickness
                // falls back to 1.0, which matches Default.
                ColorPointerMigrator.Migrate<global::Grunt.Chromatics.Color, IColorPointer>(message, 0, 2);
                message.SetMigrationDefaultValue(3, 1.0);
            }
        }
    }
}
