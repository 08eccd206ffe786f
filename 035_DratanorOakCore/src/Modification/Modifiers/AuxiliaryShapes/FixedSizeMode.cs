using System;
using Dratanor.Library;
using Dratanor.Library.Extensions;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes
{
    /// <summary>
    /// Creates a fixed operating size.
    /// </summary>
    /// <seealso cref="Core.Modification.Modifiers.AuxiliaryShapes.IAuxiliaryShapeSizeMode" />
    public sealed class FixedSizeMode : IAuxiliaryShapeSizeMode, IEquatable<FixedSizeMode>
    {
        public const double c_MinSize = 10;

        /// <summary>Initializes a new instance of the <see cref="FixedSizeMode"/> class based on the given width and height.</summary>
        /// <param name="width">width of operating area.</param>
        /// <param name="height">height of operating area.</param>
        private FixedSizeMode(double width, double height)
        {
            Width = width.ValidateArgument(nameof(width), Validation.DoubleValidation.Real);
            Height = height.ValidateArgument(nameof(height), Validation.DoubleValidation.Real);
        }

        public double Height { get; }
        public double Width { get; }

        /// <summary>
        /// The only way to build an instance in code. Each side below c_MinSize is raised to it, so
        /// Create(4, 30) gives 10 by 30.
        /// </summary>
        public static FixedSizeMode Create(double width, double height)
        {
            width = System.Math.Max(width, c_MinSize);
            height = System.Math.Max(height, c_MinSize);

            return new FixedSizeMode(width, height);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCode.Combine(Width, Height);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as FixedSizeMode);
        }

        /// <inheritdoc />
        public bool Equals(FixedSizeMode? other)
        {
            // Sides are compared within a tolerance, so small rounding differences from arithmetic
            // still count as the same size.
            return other is not null && other.Width.IsCloseTo(Width) && other.Height.IsCloseTo(Height);
        }


        /// <summary>Fixed size mode serializer.</summary>
        public sealed class Serializer : CompositeSerializer<FixedSizeMode>
        {
            /// <inheritdoc />
            protected override void Configure()
            {
                // Loading bypasses the constructor, so stored values are not clamped or validated
                // when read.
                SkipConstructor = true;
                // Member ids 0 and 1 identify the stored fields; renumbering them would load
                // existing data into the wrong property.
                RegisterMember<double>(0u, nameof(FixedSizeMode.Width));
                RegisterMember<double>(1u, nameof(FixedSizeMode.Height));
            }
        }


    }
}
