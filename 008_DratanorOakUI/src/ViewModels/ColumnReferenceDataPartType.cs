/*
 * Describes the "Data from column" choice in the data part type list. Its shared instance creates
 * column-reference segments whose column key starts in automatic mode instead of naming a chosen
 * column.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class ColumnReferenceDataPartType : IDataPartType
    {
        /// <summary>
        /// The constructor is private, so Instance is the only object of this type.
        /// </summary>
        private ColumnReferenceDataPartType()
        {
            Name = "Data from column";
            IsSeparator = false;
        }

        public bool IsSeparator { get; }

        public string Name { get; }

        public static readonly ColumnReferenceDataPartType Instance = new();

        public IDataSegment CreateSegment(DataSegmentKey key)
        {
            return new ColumnReferenceDataSegment(key, ModableValue<DataDimensionKey>.Automatic());
        }
    }
}
