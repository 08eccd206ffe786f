/*
 * Marks a syntax node as a text label linked to the producer and data pointer passed at
 * construction. It always reports the Text filter domain and always reports itself as unfilled.
 */
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Filtering;
using System;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes
{
	public sealed class AuxiliaryShapeLabelAnnotation : ILabelAnnotation
	{
		public AuxiliaryShapeLabelAnnotation(ISyntaxNodeProducer producer, IDataPointer dataPointer)
		{
			Producer = producer;
			DataPointer = dataPointer;
		}

		#region ILabelAnnotation

		public FilterDomain Domain => FilterDomain.Text;

		public Boolean IsFilled => false;

		#endregion ILabelAnnotation

		#region IDataProducerAnnotation

		public ISyntaxNodeProducer Producer { get; }

		public IDataPointer DataPointer { get; }

		#endregion IDataProducerAnnotation
	}
}
