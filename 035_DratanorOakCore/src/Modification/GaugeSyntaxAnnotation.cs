/*
 * Graphics-domain annotation for a gauge that stores its producer, a local calculation yielding a
 * double, a data pointer and a z-order. Producer and calculation throw ArgumentNullException when
 * null, but the data pointer is accepted as null. IsFilled is never assigned, so it is always
 * false.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification
{
	public class GaugeSyntaxAnnotation : ISyntaxNodeAnnotation, IDataContainer
	{
		public GaugeSyntaxAnnotation(ISyntaxNodeProducer producer, ISyntaxLocalCalculation<double> calculation, IDataPointer dataPointer, int zOrder)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			Calculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
			DataPointer = dataPointer;
			ZOrder = zOrder;
		}

		public ISyntaxLocalCalculation<double> Calculation { get; }
		public IDataPointer DataPointer { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
		public int ZOrder { get; }
	}
}
