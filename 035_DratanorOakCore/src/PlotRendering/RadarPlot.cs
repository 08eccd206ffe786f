/*
 * Holds an immutable radar plot: its vectors, its radar space definition and the settings that
 * rendering reads, such as start angle, empty-as-zero handling, inversion, normalization and
 * value-axis label mode. The explicit interface members hand out the same Vectors array, upcast to
 * the general plot vector types. Generic plot code and radar-specific code therefore see one set
 * of vectors.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class RadarPlot : IPlot<RadarSpaceDefinition, RadarPlotVector>
{
    public RadarPlot(ImmutableArray<RadarPlotVector> vectors, RadarSpaceDefinition spaceDefinition,
        Modification.PlotDefinitionProducer producer, int startAngleSteps, bool treatEmptyAsZero = false,
        bool inverted = false, RadarValueAxisLabelMode valueAxisLabelMode = RadarValueAxisLabelMode.Hidden,
        bool normalize = false)
    {
        Vectors = vectors;
        // Only the space definition is null-checked; the other arguments are stored as passed.
        SpaceDefinition = spaceDefinition ?? throw new ArgumentNullException(nameof(spaceDefinition));
        Producer = producer;
        StartAngleSteps = startAngleSteps;
        TreatEmptyAsZero = treatEmptyAsZero;
        Inverted = inverted;
        ValueAxisLabelMode = valueAxisLabelMode;
        Normalize = normalize;
    }

    ImmutableArray<IPlotVector> IPlot.PlotVectors => ImmutableArray<IPlotVector>.CastUp(Vectors);

    IPlotSpaceDefinition IPlot.SpaceDefinition => SpaceDefinition;

    ImmutableArray<IPlotVector<RadarSpaceDefinition>> IPlot<RadarSpaceDefinition>.SpaceVectors =>
        ImmutableArray<IPlotVector<RadarSpaceDefinition>>.CastUp(Vectors);

    public bool Inverted { get; }

    /// <summary>
    /// Read from the producer on each access, so it always matches the producer's current key.
    /// </summary>
    public Modification.Modifiers.PlotDefinitionKey PlotDefinitionKey => Producer.PlotDefinitionKey;

    public bool Normalize { get; }

    public Modification.PlotDefinitionProducer Producer { get; }

    public RadarSpaceDefinition SpaceDefinition { get; }

    public int StartAngleSteps { get; }

    public bool TreatEmptyAsZero { get; }

    public RadarValueAxisLabelMode ValueAxisLabelMode { get; }

    public ImmutableArray<RadarPlotVector> Vectors { get; }

    public IPlot Merge(IPlot plot)
    {
        // Radar plots cannot be combined; every call throws NotSupportedException.
        throw new NotSupportedException();
    }
}
