/*
 * Carries a gauge preview, a set of cells on one page object together with a fraction, and looks
 * such previews up by page object and cell.
 */
using System.Collections.Immutable;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.Highlighting;

public class GaugePreviewHighlight : IHighlight
{
    public GaugePreviewHighlight(PageObjectKey pageObjectKey, ImmutableHashSet<CellStructureKey> cellKeys, double fraction)
    {
        PageObjectKey = pageObjectKey;
        CellKeys = cellKeys;
        Fraction = fraction;
    }

    public ImmutableHashSet<CellStructureKey> CellKeys { get; }
    public double Fraction { get; }
    public PageObjectKey PageObjectKey { get; }

    public bool IsHighlighted(PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        // Gauge previews never mark syntax nodes; they are read through GetGaugePreview instead.
        return false;
    }
}

public static class GaugePreviewHighlightExtensions
{
    /// <summary>
    /// Scans the highlights in order and returns the first gauge preview for this page object whose
    /// cell set contains the cell, or null when none matches. For example, a preview on object A
    /// with cells {c1, c2} is found for (A, c2) but not for (B, c2).
    /// </summary>
    public static GaugePreviewHighlight? GetGaugePreview(this PageHighlightResult result, PageObjectKey pageObjectKey, CellStructureKey cellKey)
    {
        foreach (var highlight in result.Highlight.Highlights)
        {
            if (highlight is GaugePreviewHighlight gpv && gpv.PageObjectKey == pageObjectKey && gpv.CellKeys.Contains(cellKey))
            {
                return gpv;
            }
        }

        return null;
    }
}
