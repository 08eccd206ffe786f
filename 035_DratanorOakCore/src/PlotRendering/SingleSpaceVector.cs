using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering
{
    /// <summary>
    /// Represents a backbone for single space plots, currently only by pie charts.
    /// </summary>
    public sealed class SingleSpaceVector : IPlotVector<SingleSpaceDefinition>
    {
	    /// <summary>
	    /// Creates a new plot vector, can contain multiple series and auxillary shapes.
	    /// </summary>
	    public SingleSpaceVector(ImmutableArray<SingleSpaceSeries> series, ImmutableArray<IPlotAuxiliaryShape> auxiliaryShapes, PlotKind plotKind, int primaryIndex, ChartLabel donutLabel)
	    {
		    // The arrays are stored as given; a default ImmutableArray is not replaced with an
		    // empty one.
		    Series = series;
		    AuxiliaryShapes = auxiliaryShapes;
		    PlotKind = plotKind;
		    // PrimaryIndex is not checked against the length of Series, so callers must keep it
		    // within range before indexing.
		    PrimaryIndex = primaryIndex;
		    DonutLabel = donutLabel;
	    }
	    /// <inheritdoc />
	    public ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes { get; }

	    /// <summary>
        /// This is the text shown in the Donut chart (such as 90%, the name of a series, or none).
        /// </summary>
	    public ChartLabel DonutLabel { get; }

	    /// <inheritdoc />
        public PlotKind PlotKind { get; }
        
        /// <summary>
        /// Represents which series should show up in the donut chart label.
        /// </summary>
         public int PrimaryIndex { get; }

	    /// <summary>
	    /// Represents a plot with a single stack of categories.
	    /// </summary>
	    ///<value>A list of single space series.</value>
	    public ImmutableArray<SingleSpaceSeries> Series { get; }
    }
}
