using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
	/// <summary>
	/// Plot cross annotation carrying plot kind and direction. ValueAxisKey may be null, meaning no
	/// axis key was given. The owner argument becomes Producer and must be non-null.
	/// </summary>
	public sealed class PlotCrossAnnotation : ISyntaxNodeAnnotation
	{
		public PlotCrossAnnotation(ISyntaxNodeProducer owner, PlotKind plotKind, ChartDirection chartDirection, ValueAxisKey? valueAxisKey)
		{
			Producer = owner ?? throw new ArgumentNullException(nameof(owner));
			PlotKind = plotKind;
			ChartDirection = chartDirection;
			ValueAxisKey = valueAxisKey;
		}

		public ChartDirection ChartDirection { get; }
		public FilterDomain Domain => FilterDomain.None;
		public bool IsFilled { get; }
		public PlotKind PlotKind { get; }
		public ISyntaxNodeProducer Producer { get; }
		public ValueAxisKey? ValueAxisKey { get; }
	}
}
