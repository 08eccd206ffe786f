using System;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
	/// <summary>
	/// One vector (a row or a column) of a plot laid over a table or a single-vector object, carrying
	/// plot kind, direction and configuration. VectorKey is the row or column key, null for a single
	/// vector; ValueAxisKey may be null, meaning no axis key was given. The owner argument becomes
	/// Producer and must be non-null.
	/// </summary>
	public sealed partial class PlotCrossAnnotation : IPlotKindAnnotation
	{
		public ChartDirection ChartDirection { get; }
		public FilterDomain Domain => FilterDomain.None;
		public bool IsFilled { get; }
		public PlotDefinitionKey PlotDefinitionKey { get; }
		public PlotKind PlotKind { get; }
		public ISyntaxNodeProducer Producer { get; }
		public ValueAxisKey? ValueAxisKey { get; }
		public StructureDimensionKey? VectorKey { get; }
		public int VectorIndex { get; }
	}
}
