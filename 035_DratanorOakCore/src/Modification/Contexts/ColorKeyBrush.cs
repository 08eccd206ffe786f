/*
 * Holds a deferred series color: a chart color key plus the series position. When resolved, it
 * asks the ambient context to turn the key into a color source, then takes that source's color for
 * the stored index and count. Validate asks the same context whether the key can be resolved, so
 * callers can check before resolving. Results carry the stored origin.
 */
using System;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class ColorKeyBrush : ISyntaxPropertyValidationValue<System.Windows.Media.Color>
	{
		private readonly PropertyOrigin _origin;

		public ColorKeyBrush(IChartColorKey colorKey, int seriesIndex, int seriesCount, PropertyOrigin origin)
		{
			// A null key is rejected here, so ColorKey is always set. Index and count are stored
			// without range checks.
			ColorKey=colorKey ?? throw new ArgumentNullException(nameof(colorKey));
			SeriesCount=seriesCount;
			SeriesIndex=seriesIndex;
			_origin=origin;
		}

		public IChartColorKey ColorKey { get; }
		public int SeriesCount { get; }
		public int SeriesIndex { get; }

		private System.Windows.Media.Color ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<System.Windows.Media.Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			var contextResolver=ambientContext.ResolveExternalReference<IChartColorKey, IColorSource>(ColorKey);
			// Index and count are passed on as given. A fixed-color source ignores them, while a
			// scheme source uses them to pick its color.
			return contextResolver.GetColor(SeriesIndex, SeriesCount);
		}

		public ITraceableValue<System.Windows.Media.Color> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<System.Windows.Media.Color> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
		{
			return new TraceableValue<System.Windows.Media.Color>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
		}

		public bool Validate(ISyntaxAmbientContext ambientContext)
		{
			return ambientContext.ValidateExternalReference<IChartColorKey, IColorSource>(ColorKey);
		}
	}
}
