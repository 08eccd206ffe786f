/*
 * Describes what an agenda design supplies at each stage. It adds properties to a syntax package
 * builder and turns an agenda page object plus its resolved structure into a syntax tree. It
 * renders chapters, chapter objects and columns into elements, then measures and arranges chapter
 * children and draws the chapter and chapter-object backgrounds. MeasureChapter returns child
 * measure results and an optional context object. ArrangeChapter takes a MeasureResult back,
 * together with the final bounds, so a measure result must exist before a chapter can be arranged.
 */
namespace Dratanor.Oak.Core.Agenda
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Dratanor.Elements;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Library.Geometry;
    using Dratanor.Oak.Core.Modification.Renderers;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.Core.Resources;
    using Dratanor.Oak.Core.Resources.ResourceItems;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Annotations;
    using Dratanor.Oak.Core.Theming;
    using Rectangle = Dratanor.Library.Geometry.Rectangle;
    using Size = Dratanor.Library.Geometry.Size;
    using Dratanor.Elements.Results;

    /// <summary>
    /// Designs are compared by value through IEquatable, so two instances can be treated as equal
    /// without being the same object.
    /// </summary>
    public interface IAgendaDesign : IEquatable<IAgendaDesign>
    {
        void ApplyProperties(SyntaxPackageBuilder builder);

        (Size Size, ImmutableArray<ArrangeResult> Children, object? Context) ArrangeChapter(
            MeasureResult measureResult,
            Rectangle finalBounds,
            ImmutableArray<Element> children,
            IAgendaStructureResult structureResult);

        (Rectangle Bounds, IEnumerable<IRenderArtifact> Artifacts) DrawChapterBackground
        (
            Rectangle bounds,
            IAgendaStructureResult structureResult,
            object data
        );

        (Rectangle Bounds, IEnumerable<IRenderArtifact> Artifacts) DrawChapterObjectBackground(
            Rectangle bounds,
            IAgendaStructureResult structureResult,
            object data);

        /// <summary>
        /// The structure argument supplies the resolved chapters, columns, table of contents and
        /// master that the generated tree is built against.
        /// </summary>
        SyntaxNode GenerateSyntaxTree(
            DocumentModel.IAgendaPageObject source,
            IAgendaStructureResult structure);

        (Size Size, ImmutableArray<MeasureResult> Children, object? Context) MeasureChapter(
            Size availableSize,
            ImmutableArray<Element> children,
            IAgendaStructureResult structureResult);

        /// <summary>
        /// Each render method takes the same four inputs: the node path, the annotation for that
        /// node kind, a child renderer for nested nodes and a property resolver.
        /// </summary>
        Element RenderChapter(
            ISyntaxNodePath path,
            AgendaChapterAnnotation annotation,
            IModifierSyntaxNodeChildRenderer childRenderer,
            ISyntaxPropertyResolver properties);

        Element RenderChapterObject(
            ISyntaxNodePath path,
            AgendaPageObjectAnnotation annotation,
            IModifierSyntaxNodeChildRenderer childRenderer,
            ISyntaxPropertyResolver properties);

        Element RenderColumn(
            ISyntaxNodePath path,
            AgendaColumnAnnotation annotation,
            IModifierSyntaxNodeChildRenderer childRenderer,
            ISyntaxPropertyResolver properties);
    }
}
