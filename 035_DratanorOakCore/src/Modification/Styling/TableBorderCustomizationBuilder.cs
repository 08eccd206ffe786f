/*
 * Collects per-cell border overrides in a mutable dictionary builder seeded from an immutable map,
 * then freezes them into a TableBorderCustomization when Build is called. Each public Set or Clear
 * call takes an anchor cell, an optional neighbour on that side and, for Set, a style. It first
 * clears the neighbour's facing border, then edits the anchor through a private single-cell
 * overload. Clears go through RemoveOrUpdate, which drops entries left with no sides.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Tables;
namespace Dratanor.Oak.Core.Modification.Styling;

public sealed class TableBorderCustomizationBuilder(ImmutableDictionary<CellStructureKey, StaticCellBorders> initialData)
{
    /// <summary>
    /// Edits land in this builder, so the initialData map passed in stays unchanged.
    /// </summary>
    private readonly ImmutableDictionary<CellStructureKey, StaticCellBorders>.Builder _builder = initialData.ToBuilder();

    public TableBorderCustomization Build()
    {
        // ToImmutable takes a snapshot, so later Set or Clear calls do not alter a customization
        // already built.
        return new TableBorderCustomization(_builder.ToImmutable());
    }

    public void ClearEastBorder(CellStructureKey anchor, CellStructureKey? east)
    {
        // Both sides of the shared edge are cleared. Clearing east of a cell also clears west of
        // its right-hand neighbour, so neither cell still draws that edge.
        if (east is not null)
            ClearWestBorder(east.Value);
        ClearEastBorder(anchor);
    }

    private void ClearEastBorder(CellStructureKey anchor)
    {
        // A missing entry or an already-null right side returns without writing, so no empty entry
        // is ever added here.
        if (_builder.TryGetValue(anchor, out var borders) && borders.Right != null)
        {
            RemoveOrUpdate(anchor, borders.WithRightCleared());
        }
    }

    public void ClearNorthBorder(CellStructureKey anchor, CellStructureKey? north)
    {
        if (north is not null)
            ClearSouthBorder(north.Value);
        ClearNorthBorder(anchor);
    }

    private void ClearNorthBorder(CellStructureKey anchor)
    {
        if (_builder.TryGetValue(anchor, out var borders) && borders.Top != null)
        {
            RemoveOrUpdate(anchor, borders.WithTopCleared());
        }
    }

    public void ClearSouthBorder(CellStructureKey anchor, CellStructureKey? south)
    {
        if (south is not null)
            ClearNorthBorder(south.Value);
        ClearSouthBorder(anchor);
    }

    private void ClearSouthBorder(CellStructureKey anchor)
    {
        if (_builder.TryGetValue(anchor, out var borders) && borders.Bottom != null)
        {
            RemoveOrUpdate(anchor, borders.WithBottomCleared());
        }
    }

    public void ClearWestBorder(CellStructureKey anchor, CellStructureKey? west)
    {
        if (west is not null)
            ClearEastBorder(west.Value);
        ClearWestBorder(anchor);
    }

    private void ClearWestBorder(CellStructureKey anchor)
    {
        if (_builder.TryGetValue(anchor, out var borders) && borders.Left != null)
        {
            RemoveOrUpdate(anchor, borders.WithLeftCleared());
        }
    }

    private void RemoveOrUpdate(CellStructureKey anchor, StaticCellBorders updated)
    {
        // A cell whose four sides are all cleared is removed rather than kept as an empty entry.
        if (updated.IsEmpty)
        {
            _builder.Remove(anchor);
            return;
        }

        _builder[anchor] = updated;
    }

    public void SetEastBorder(CellStructureKey anchor, CellStructureKey? east, StaticBorderStyle style)
    {
        // The neighbour's west side is cleared before the anchor's east side is set, so the shared
        // edge ends up with only the anchor's style.
        if (east is not null)
            ClearWestBorder(east.Value);
        SetEastBorder(anchor, style);
    }

    private void SetEastBorder(CellStructureKey anchor, StaticBorderStyle style)
    {
        // An existing entry keeps its other three sides and only its right side is replaced.
        if (_builder.TryGetValue(anchor, out var existing))
        {
            _builder[anchor] = existing.WithRight(style);
            return;
        }

        // Arguments go in the order left, top, right, bottom, as the four private Set overloads
        // show, so here only the right side is set.
        _builder.Add(anchor, new StaticCellBorders(null, null, style, null));
    }

    public void SetNorthBorder(CellStructureKey anchor, CellStructureKey? north, StaticBorderStyle style)
    {
        // The upper neighbour's bottom side is cleared, so the edge keeps only the anchor's top
        // style.
        if (north is not null)
            ClearSouthBorder(north.Value);
        SetNorthBorder(anchor, style);
    }

    private void SetNorthBorder(CellStructureKey anchor, StaticBorderStyle style)
    {
        if (_builder.TryGetValue(anchor, out var existing))
        {
            _builder[anchor] = existing.WithTop(style);
            return;
        }

        _builder.Add(anchor, new StaticCellBorders(null, style, null, null));
    }

    public void SetSouthBorder(CellStructureKey anchor, CellStructureKey? south, StaticBorderStyle style)
    {
        // The lower neighbour's top side is cleared before the anchor's bottom side is set.
        if (south is not null)
            ClearNorthBorder(south.Value);
        SetSouthBorder(anchor, style);
    }

    private void SetSouthBorder(CellStructureKey anchor, StaticBorderStyle style)
    {
        if (_builder.TryGetValue(anchor, out var existing))
        {
            _builder[anchor] = existing.WithBottom(style);
            return;
        }

        _builder.Add(anchor, new StaticCellBorders(null, null, null, style));
    }

    public void SetWestBorder(CellStructureKey anchor, CellStructureKey? west, StaticBorderStyle style)
    {
        // The left-hand neighbour's east side is cleared before the anchor's west side is set.
        if (west is not null)
            ClearEastBorder(west.Value);
        SetWestBorder(anchor, style);
    }

    private void SetWestBorder(CellStructureKey anchor, StaticBorderStyle style)
    {
        if (_builder.TryGetValue(anchor, out var existing))
        {
            _builder[anchor] = existing.WithLeft(style);
            return;
        }

        _builder.Add(anchor, new StaticCellBorders(style, null, null, null));
    }
}
