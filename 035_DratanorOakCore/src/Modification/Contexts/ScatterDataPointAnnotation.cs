/*
 * Annotates one point of a scatter plot, holding the producer, the data pointer, separate pointer
 * constraints for the X value, the Y value and the label, and the structure dimension key of the
 * point.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ScatterDataPointAnnotation : ISyntaxNodeAnnotation, IDataContainer
	{
		public ScatterDataPointAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer, DataPointerConstraint pointerX, DataPointerConstraint pointerY, DataPointerConstraint label, StructureDimensionKey dataPointKey)
		{
			// No argument is null-checked; all six values are stored as passed.
			Producer = producer;
			DataPointer = dataPointer;
			PointerX = pointerX;
			PointerY = pointerY;
			Label = label;
			DataPointKey = dataPointKey;
		}
		public IDataPointer DataPointer { get; }
		public StructureDimensionKey DataPointKey { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public bool IsFilled => false;
		public DataPointerConstraint Label { get; }
		public DataPointerConstraint PointerX { get; }
		public DataPointerConstraint PointerY { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
