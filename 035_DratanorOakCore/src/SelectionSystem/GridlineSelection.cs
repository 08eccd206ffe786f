using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>No gridline is selected.</summary>
public sealed record NoneGridlineSelection : IGridlineSelection
{
    public static NoneGridlineSelection Instance { get; } = new();
}

/// <summary>The gridlines running in one chart direction.</summary>
public sealed record PlotGridlineSelection(ChartDirection Direction) : IGridlineSelection;

/// <summary>The origo line of one chart direction.</summary>
public sealed record PlotOrigolineSelection(ChartDirection Direction) : IGridlineSelection;
