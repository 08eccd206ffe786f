/*
 * Immutable value describing one number section of an Excel-style format: its entities, a scale
 * and whether thousands are grouped. Equality and hashing cover all three, and entities are
 * compared in order using each entity's own Equals.
 */
using System;
using System.Collections.Immutable;
using System.Linq;


namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Specifies the sections of a Excel number format with details about parsing and which entities it contains.
    /// </summary>
    public sealed class ExcelNumberFormatSection : IExcelFormatSection
    {
        readonly ImmutableArray<FormattingEntity> _entities;

        public ExcelNumberFormatSection(ImmutableArray<FormattingEntity> entities, int scale, bool useThousandSeperator)
        {
            // A default ImmutableArray has no backing array and cannot be enumerated, which both
            // Equals and GetHashCode do, so it is rejected here. An empty array is accepted.
            if (entities.IsDefault)
            {
                throw new ArgumentException("Cannot use a default immutable array", nameof(entities));
            }
            _entities = entities;
            Scale = scale;
            UseThousandSeperator = useThousandSeperator;
        }

        public ImmutableArray<FormattingEntity> Entities
        {
            get { return _entities; }
        }

        public int Scale { get; }

        public bool UseThousandSeperator { get; }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(this, other))
            {
                return true; // Same reference
            }
            else if (other == null)
            {
                return false; // Other reference is null
            }

            var otherExcelFormatSection = other as ExcelNumberFormatSection;
            if (otherExcelFormatSection == null)
            {
                return false; // Other reference is not of type ExcelNumberFormatSection
            }

            // Compare each and every property
            return Scale.Equals( otherExcelFormatSection.Scale )
                   && ImmutableArrayExtensions.SequenceEqual(Entities, otherExcelFormatSection.Entities)
                   && UseThousandSeperator.Equals( otherExcelFormatSection.UseThousandSeperator );
        }

        public override int GetHashCode()
        {
            var hash = 0;
            foreach (var entity in Entities)
            {
                // The fold depends on order: the same entities in a different order give a
                // different hash, matching SequenceEqual in Equals.
                hash = ( hash * 397 ) ^ entity.GetHashCode();
            }

            hash = ( hash * 397 ) ^ Scale.GetHashCode();
            hash = ( hash * 397 ) ^ UseThousandSeperator.GetHashCode();
            return hash;
        }
    }
}
