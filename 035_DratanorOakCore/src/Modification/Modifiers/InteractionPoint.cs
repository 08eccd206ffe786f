namespace Dratanor.Oak.Core.Modification.Modifiers;

using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Tables;

/// <summary>
/// A point of a plot where a clustered auxiliary can start or end: the category and series of the
/// data point there, and its position on the page.
/// </summary>
public sealed record InteractionPoint(StructureDimensionKey Category, SeriesKey Series, Point Position);
