using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// Any position annotated by this is within a plot group node. The structure dimension key
	/// represents the category of the current position.
	/// </summary>
	public sealed class PlotCategoryAnnotation : ISyntaxNodeAnnotation, IDataContainer
	{
		/// <summary>
		/// Pairs the category's dimension key with its index and a partial data pointer. Producer
		/// and pointer must be non-null; the index is not range-checked.
		/// </summary>
		public PlotCategoryAnnotation(ISyntaxNodeProducer producer, StructureDimensionKey structureDimensionKey, int categoryIndex, PartialDataPointer dataPointer)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			StructureDimensionKey = structureDimensionKey;
			CategoryIndex = categoryIndex;
			DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
		}

		public int CategoryIndex { get; }
		public IDataPointer DataPointer { get; }
		public FilterDomain Domain => FilterDomain.None;
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
		public StructureDimensionKey StructureDimensionKey { get; }
	}
}
