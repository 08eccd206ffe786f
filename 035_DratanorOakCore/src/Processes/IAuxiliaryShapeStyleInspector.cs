/*
 * Reads auxiliary shape styles for a page object, either all line or rectangle styles, or the
 * style for one shape key, plus a preview rectangle style.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes;

public interface IAuxiliaryShapeStyleInspector
{
    ImmutableArray<AuxiliaryShapeArrowStyle> GetAllStylesForLines(PageObjectKey pageObjectKey);
    ImmutableArray<AuxiliaryShapeRectangleStyle> GetAllStylesForRectangles(PageObjectKey pageObjectKey);
    IAuxiliaryShapeStyle GetStyle(AuxiliaryShapeKey key, PageObjectKey pageObjectKey);
    /// <summary>
    /// Overload that scopes the shape key by plot definition key instead of page object key.
    /// </summary>
    IAuxiliaryShapeStyle GetStyle(AuxiliaryShapeKey key, PlotDefinitionKey plotDefinitionKey);
    AuxiliaryShapeRectangleStyle PreviewRectangleStyle(PageObjectKey pageObjectKey);
}
