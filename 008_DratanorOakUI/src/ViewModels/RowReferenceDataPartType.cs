/*
 * Describes the "Data from row" choice in the data part type list. Its shared instance creates
 * row-reference segments whose row key starts in automatic mode.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class RowReferenceDataPartType : IDataPartType
    {
        /// <summary>
        /// The constructor is private, so Instance is the only object of this type.
        /// </summary>
        private RowReferenceDataPartType()
        {
            Name = "Data from row";
            IsSeparator = false;
        }

        public bool IsSeparator { get; }

        public string Name { get; }

        public static readonly RowReferenceDataPartType Instance = new();

        public IDataSegment CreateSegment(DataSegmentKey key)
        {
            return new RowReferenceDataSegment(key, ModableValue<DataDimensionKey>.Automatic());
        }
    }
}
