/*
 * Describes a category axis for rendering as an immutable record of style, configuration,
 * identifier, title and labels. It has a hand-written constructor and a matching Deconstruct.
 * Placement, ShowLabels and ZOrder are not stored; they are read from Configuration and Style on
 * each access. A copy made with a changed Style or Configuration therefore reports the new values.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.PlotRendering;

public sealed record CategoryAxisVisual : ICategoryAxisVisual
{
    public CategoryAxisVisual(CategoryAxisStyle Style, ICategoryAxisConfiguration Configuration, SyntaxNodeIdentifier Identifier, ChartLabel AxisTitle, ImmutableArray<ChartLabel> Labels)
    { 
        this.Style = Style;
        this.Configuration = Configuration;
        this.Identifier = Identifier;
        this.AxisTitle = AxisTitle;
        this.Labels = Labels;
    }

    public CategoryAxisStyle Style { get; init; }

    public ICategoryAxisConfiguration Configuration { get; init; }

    public SyntaxNodeIdentifier Identifier { get; init; }

    public AxisPlacement Placement => this.Configuration.Placement;

    public ChartLabel AxisTitle { get; init; }

    public ImmutableArray<ChartLabel> Labels { get; init; }

    public bool ShowLabels => this.Configuration.ShowLabels;

    public int ZOrder => this.Style.ZOrder;

    /// <summary>
    /// Returns null instead of throwing for an index outside Labels, such as -1 or Labels.Length.
    /// </summary>
    public ChartLabel GetLabel(int index)
    {
        if (index < 0 || index >= this.Labels.Length)
        {
            return null;
        }

        return this.Labels[index];
    }

    public void Deconstruct(out CategoryAxisStyle Style, out ICategoryAxisConfiguration Configuration, out SyntaxNodeIdentifier Identifier, out ChartLabel AxisTitle, out ImmutableArray<ChartLabel> Labels)
    {
        Style = this.Style;
        Configuration = this.Configuration;
        Identifier = this.Identifier;
        AxisTitle = this.AxisTitle;
        Labels = this.Labels;
    }
}
