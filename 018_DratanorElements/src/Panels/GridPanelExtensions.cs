/*
 * Fluent helpers that return a grid panel whose node has new column or row definitions, copied
 * with a record `with`.
 */
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using System.Collections.Immutable;

namespace Dratanor.Elements.Panels;

public static class GridPanelExtensions
{
    /// <summary>
    /// The generic T keeps the caller's derived panel type, so calls can be chained.
    /// </summary>
    public static T WithColumns<T>(this T self, params ImmutableArray<GridDimensionDefinition> columns) where T : GridPanel =>
        self.WithNode(self.GridPanelNode with { ColumnDefinitions = columns });

    public static T WithRows<T>(this T self, params ImmutableArray<GridDimensionDefinition> rows) where T : GridPanel =>
        self.WithNode(self.GridPanelNode with { RowDefinitions = rows });
}
