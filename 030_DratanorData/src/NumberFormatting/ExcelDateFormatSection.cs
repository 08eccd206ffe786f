using System;
using System.Collections.Immutable;

namespace Dratanor.Data.NumberFormatting
{
    /// <summary>
    ///     Specifies one or more types of blocks that can be placed to define an Excel Number Format.
    /// </summary>
    public sealed class ExcelDateFormatSection : IExcelFormatSection
    {
        public ExcelDateFormatSection(ImmutableArray<FormattingEntity> entities)
        {
            // A default array is rejected so Entities can always be enumerated.
            if (entities.IsDefault)
            {
                throw new ArgumentException("Cannot use a default immutable array", nameof(entities));
            }
            Entities = entities;
        }

        public ImmutableArray<FormattingEntity> Entities { get; }
    }
}
