/*
 * Marks an auxiliary syntax node made by a modifier, tying it to the producer that created it, the
 * modifier's auxiliary key and the chart direction; its domain is fixed to graphics.
 */
using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ConnectorAuxiliaryAnnotation : IAuxiliarySyntaxAnnotation
	{
		public ConnectorAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey, ChartDirection chartDirection)
		{
			Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			AuxiliaryKey = auxiliaryKey;
			ChartDirection = chartDirection;
		}

		public ModifierAuxiliaryKey AuxiliaryKey { get; }
		public ChartDirection ChartDirection { get; }
		public FilterDomain Domain => FilterDomain.Graphics;
		/// <summary>
		/// Has no setter or initializer, so it is always false.
		/// </summary>
		public bool IsFilled { get; }
		public ISyntaxNodeProducer Producer { get; }
	}
}
