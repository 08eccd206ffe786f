/*
 * Hands three agenda annotation kinds to Structure.Master.Design on the agenda page object, so the
 * actual layout lives in that design. The page object carries its own structure, while chapters
 * and columns borrow it from the closest AgendaPageObjectAnnotation found from their path.
 */
using Dratanor.Elements;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Renderers;

public sealed class AgendaRenderer : IModifierSyntaxNodeRenderer<AgendaPageObjectAnnotation>, IModifierSyntaxNodeRenderer<AgendaChapterAnnotation>, IModifierSyntaxNodeRenderer<AgendaColumnAnnotation>
{
    public static Element Render(ISyntaxNodePath path, AgendaChapterAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        // A chapter with no agenda page object reachable from its path has no design to render
        // with, so this throws InvalidOperationException instead of returning null.
        var structure = path.GetClosestAnnotationOfType<AgendaPageObjectAnnotation>()?.Structure ?? throw new InvalidOperationException("Could not find required annotation");

        return structure.Master.Design.RenderChapter(path, annotation, childRenderer, properties);
    }

    public static Element Render(ISyntaxNodePath path, AgendaColumnAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        // Same lookup as for chapters, and it fails the same way outside a page object.
        var structure = path.GetClosestAnnotationOfType<AgendaPageObjectAnnotation>()?.Structure ?? throw new InvalidOperationException("Could not find required annotation");

        return structure.Master.Design.RenderColumn(path, annotation, childRenderer, properties);
    }

    /// <summary>
    /// No lookup is needed because the annotation being rendered already holds the structure.
    /// </summary>
    public static Element Render(ISyntaxNodePath path, AgendaPageObjectAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties) =>
        annotation.Structure.Master.Design.RenderChapterObject(path, annotation, childRenderer, properties);
}
