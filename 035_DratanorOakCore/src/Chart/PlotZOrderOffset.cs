using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Constants used to offset z-indexes, making sure that the plot is layered in a specific order.
///
/// <para/> The goal is that parents are layered behind child objects.
/// This is to make it possible for label layouter to layout labels with
/// respect to background without having to check for all potential
/// backgrounds, (like chart area, plot container).
/// </summary>
public static class PlotZOrderOffset
{
    /// <summary>
    /// Back-layer auxiliary shapes sit below every plot layer, whose values start at 2002.
    /// </summary>
    public const int AuxShapesBackLayer = 200;


    /// <summary>
    /// Gridline Z-Order.
    /// </summary>
    public const int Gridline = 2002;

    /// <summary>
    /// Origo line Z-Order.
    /// </summary>
    public const int OrigoLine = 2003;

    /// <summary>
    /// Connector Z-Order.
    /// </summary>
    public const int Connector = 2004;

    /// <summary>
    /// Category axis Z-Order.
    /// </summary>
    public const int CategoryAxis = 2004;

    /// <summary>
    /// Fill for series Z-Order.
    /// </summary>
    public const int SeriesFill = 2005;

    /// <summary>
    /// Series border Z-Order (Border around a bar or the outline of a line).
    /// </summary>
    public const int SeriesBorder = 2006;

    /// <summary>
    /// Series line Z-Order (Line shown for line plots.)
    /// </summary>
    public const int SeriesLine = 2007;

    /// <summary>
    /// Value axis Z-Order.
    /// </summary>
    public const int ValueAxis = 2008;


    /// <summary>
    /// Clipping object Z-Order.
    /// </summary>
    public const int Clipping = 2009;

    /// <summary>
    /// Markers Z-Order.
    /// </summary>
    public const int SeriesMarkers = 2010;

    /// <summary>
    /// Data labels Z-Order.
    /// </summary>
    public const int Label = 2011;

    /// <summary>
    /// Auxiliaries Z-Order.
    /// </summary>
    public const int Auxiliaries = 2012;

    /// <summary>
    /// Labels of an auxiliary are offset above it by this amount so that they are drawn over it.
    /// </summary>
    public const int AuxiliaryLabelOffset = 10;

    /// <summary>
    /// Front-layer auxiliary shapes sit above all plot layers, whose values end at 2012.
    /// </summary>
    public const int AuxShapesFrontLayer = 5000;

    /// <summary>
    /// An auxiliary shape's label is drawn one step above the shape.
    /// </summary>
    public const int AuxiliaryShapeLabelOffset = 1;

    /// <summary>
    /// Kept above the front layer so that the label editor is drawn over everything else.
    /// </summary>
    public const int LabelDataEditorOffset = 8000;

    /// <summary>
    /// The size of one plot's z-order band; all offsets above must stay below 10000 or they spill
    /// into the next plot's band.
    /// </summary>
    public const int TotalOffsetSize = 10000;
}
