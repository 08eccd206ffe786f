/*
 * Lays out an agenda as a vertical list of chapter rows. GenerateSyntaxTree builds one chapter
 * node for each chapter that is visible or has visible sub-chapters, and each chapter node holds
 * column nodes for level, title, responsible and page number, added only when those columns are
 * visible. ApplyProperties sets default styling on these nodes through selectors, and the Render
 * methods turn annotated nodes into elements: a vertical stack of chapter rows, a circle for the
 * level column and a bordered cell for each other column. MeasureChapter lays each row out as a
 * one-row grid whose columns come from CreateGridColumns, which uses the same visibility checks in
 * the same order as the column nodes, so the i-th child lands in the i-th column. The design holds
 * no state, so all instances compare equal.
 */
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables.Dimensions;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System.Collections.Immutable;
using static Dratanor.Oak.Core.Agenda.AgendaColumnKeys;
using static Dratanor.Oak.Core.DocumentModel.AgendaChapterObject;
using static Dratanor.Oak.Core.SyntaxStructure.Selectors.AgendaColumnSelector;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;


namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// Has no fields, so equality ignores content and GetHashCode returns a constant that stays
/// consistent with that.
/// </summary>
public sealed class VerticalListAgendaDesign : IAgendaDesign, IEquatable<VerticalListAgendaDesign>
{
    public sealed class Serializer : CompositeSerializer<VerticalListAgendaDesign>
    {
        /// <summary>
        /// The design has no fields to restore, so configuration only sets SkipConstructor.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;
        }
    }

    public void ApplyProperties(SyntaxPackageBuilder builder)
    {
        // rootSelector matches the agenda chapter annotation and scopes the default foreground to
        // text inside chapters.
        AnnotationTypeSelector<AgendaChapterAnnotation> rootSelector = new();
        // Matches nodes below a level column: the circle graphics node and its chapter-number
        // text.
        DescendantsOfSelector columnSelector = new(Column(AgendaColumnKeys.Structure.Level));

        // Centres the chapter number inside the circle, while responsible text is right-aligned on
        // the next line.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new TextWithinSelector(columnSelector));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Right, new TextWithinSelector(Column(AgendaColumnKeys.Structure.Responsible)));
        builder.SetProperty<ShapeTypeProperty, ShapeType>(ShapeType.Circle, columnSelector);
        // Automatic width and height let the circle size itself to its padded number.
        builder.SetProperty<WidthProperty, ModableLength>(ModableLength.Automatic, columnSelector);
        builder.SetProperty<HeightProperty, ModableLength>(ModableLength.Automatic, columnSelector);
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(4, 0, 4, 0), columnSelector);
        // Sets the foreground default for all chapter text, not only the level column.
        builder.SetProperty<ForegroundProperty, Color>(new ColorPropertyValue(default(HighContrastColorPointer), PropertyOrigin.Default), new TextWithinSelector(rootSelector));
        // Gives every level circle a light grey default fill; the active-chapter rules below set
        // other fills.
        builder.SetProperty<FillProperty, Color>(new ColorPropertyValue(ColorPointer.FromRgb(216, 216, 216), PropertyOrigin.Default), columnSelector);

        DescendantsOfSelector activeColumnSelector = new(AgendaChapterStateSelector.Active);
        // Combines the level-column selector with the active-chapter descendant selector, aiming
        // the Variation5 fill at level circles inside the active chapter.
        AllSelector activeAgendaColumnSelector = new(columnSelector, activeColumnSelector);
        AgendaChapterStateSelector dataSelector = AgendaChapterStateSelector.Active;

        // The active chapter itself gets the Accent1 base colour; RenderChapter reads this fill
        // from the chapter path and uses it as the row background.
        builder.SetProperty<FillProperty, Color>(new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor), PropertyOrigin.Default), dataSelector);
        builder.SetProperty<FillProperty, Color>(new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.Variation5), PropertyOrigin.Default), activeAgendaColumnSelector);
    }

    /// <summary>
    /// Takes only the first child measurement, which is the single grid result MeasureChapter
    /// returns. It arranges that grid in the final bounds and reports the grid's actual size rather
    /// than the bounds.
    /// </summary>
    public (Size Size, ImmutableArray<ArrangeResult> Children, object? Context) ArrangeChapter(MeasureResult measureResult, Rectangle finalBounds, ImmutableArray<Element> children, IAgendaStructureResult structureResult)
    {
        MeasureResult measurement = measureResult.Children[0];
        ArrangeResult arrangement = measurement.Element
            .Arrange(measurement, finalBounds);

        return (arrangement.ActualBounds.Size, [arrangement], null);
    }

    /// <summary>
    /// Draws nothing and keeps the bounds; the row background comes from WithBackgroundColor in
    /// RenderChapter instead.
    /// </summary>
    public (Rectangle Bounds, IEnumerable<IRenderArtifact> Artifacts) DrawChapterBackground(Rectangle bounds, IAgendaStructureResult structureResult, object? data)
        => (bounds, []);

    public (Rectangle Bounds, IEnumerable<IRenderArtifact> Artifacts) DrawChapterObjectBackground(Rectangle bounds, IAgendaStructureResult structureResult, object? data)
        => (bounds, []);

    public bool Equals(IAgendaDesign? other)
        => other is VerticalListAgendaDesign v && Equals(v);

    /// <summary>
    /// Any two non-null instances are equal because there is no state to compare.
    /// </summary>
    public bool Equals(VerticalListAgendaDesign? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is null) return false;

        return true;
    }

    public override bool Equals(object? obj) => obj is VerticalListAgendaDesign other && Equals(other);

    /// <summary>
    /// The root annotation carries the source, this design and the structure. RenderChapter later
    /// looks up its Structure through GetClosestAnnotationOfType, and ToImmutableList runs the lazy
    /// chapter iterators here.
    /// </summary>
    public SyntaxNode GenerateSyntaxTree(IAgendaPageObject source, IAgendaStructureResult structure)
    {
        var items = GenerateAgendaItemNodes(source, structure);

        return new SyntaxNode(new AgendaPageObjectAnnotation(source, this, structure), items.ToImmutableList());
    }

    public override int GetHashCode() => 1;

    /// <summary>
    /// Both the top and bottom margins of the grid are set to verticalLineHeight.
    /// </summary>
    public (Size Size, ImmutableArray<MeasureResult> Children, object? Context) MeasureChapter(Size availableSize, ImmutableArray<Element> children, IAgendaStructureResult structureResult)
    {
        var verticalLineHeight = 2d;
        var columnDefinitions = CreateGridColumns(structureResult).ToImmutableArray();
        // A single star row with minimum 0 and no maximum holds all columns side by side.
        var rowDefinitions = new GridDimensionDefinition[] { new GridDimensionDefinition(GridLength.Star, 0, double.PositiveInfinity) }.ToImmutableArray();

        // Child i is placed in grid column i, row 0, so the child count and order must match what
        // CreateGridColumns yields.
        children = children
            .Select((x, i) => x.WithLayoutTag(new GridPanel.GridLayoutTag(i, 0)))
            .ToImmutableArray();

        var desiredChildResult = GridPanel.Create()
            .WithColumns(columnDefinitions)
            .WithRows(rowDefinitions)
            .WithChildren(children)
            .WithMargin(new Thickness(4, verticalLineHeight, 4, verticalLineHeight))
            .Measure(new Size(availableSize.Width, double.PositiveInfinity));

        var childMeasureResult = desiredChildResult;
        // The result is never smaller than the available size, so a short row still fills the
        // share of the stack it was given; an infinite available height gives the content height.
        return (Size.Max(childMeasureResult.DesiredSize, double.IsPositiveInfinity(availableSize.Height) ? availableSize.WithHeight(0) : availableSize), [childMeasureResult], null);
    }

    /// <summary>
    /// Throws InvalidOperationException if no page-object annotation sits above the path. The font
    /// size defaults to 11 unless a text flow descendant resolves one. The left indent is twice the
    /// font size times the chapter level value, so font 11 at level value 2 gives 44 points of
    /// padding.
    /// </summary>
    public Element RenderChapter(ISyntaxNodePath path, AgendaChapterAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        var children = childRenderer.Render();
        Color color = properties.ResolveValue<Color, FillProperty>(path);
        var structureResult = path.GetClosestAnnotationOfType<AgendaPageObjectAnnotation>()?.Structure
            ?? throw new InvalidOperationException("Could not find required annotation");

        SyntaxNodePath<TextFlowSyntaxAnnotation>? textFlowPath = path.GetDescendents<TextFlowSyntaxAnnotation>(-1)
            .FirstOrDefault();

        var fontSize = 11d;

        if (textFlowPath != null)
        {
            fontSize = properties.ResolveValue<double, FontSizeProperty>(textFlowPath);
        }

        var indentSize = fontSize * 2;
        Thickness indentation = new(indentSize * annotation.ChapterIndex.Level.Value, 0, 0, 0);

        var element = AgendaChapterElement.Create(path, structureResult, annotation.IsActive)
            .WithPadding(indentation)
            .WithChildren(children)
            .WithVerticalAlignment(VerticalAlignment.Center)
            .WithBackgroundColor(color);

        return element;
    }

    /// <summary>
    /// Stacks the rendered chapter rows vertically with 4 points between them.
    /// </summary>
    public Element? RenderChapterObject(ISyntaxNodePath path, AgendaPageObjectAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        var children = childRenderer.Render();

        return StackedAgendaElement.Create(path, annotation.Structure)
            .WithChildren(children)
            .WithGutter(4)
            .WithOrientation(Orientation.Vertical);
    }

    /// <summary>
    /// The level column is drawn as a shape around the chapter number; every other column becomes a
    /// bordered cell.
    /// </summary>
    public Element? RenderColumn(ISyntaxNodePath path, AgendaColumnAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        if (annotation.ColumnKey == AgendaColumnKeys.Structure.Level)
        {
            return RenderColumnLevel(path, childRenderer, properties);
        }
        else
        {
            return RenderColumnNormal(path, annotation, childRenderer, properties);
        }
    }

    /// <summary>
    /// isLocal is true when the chapter's key equals the key derived from the source's own key, so
    /// the source's own chapter is marked in its annotation.
    /// </summary>
    private static SyntaxNode GenerateAgendaItemNode(IAgendaPageObject source, IAgendaStructureResult structure, AgendaStructureChapterResult result, ChapterIndex chapterIndex)
    {
        var nodes = GenerateDataItemNodes(source, structure, result, chapterIndex);
        var immutableNodes = nodes.ToImmutableList();
        var isLocal = result.Key == AgendaStructureChapterKey.CreateFrom(source.Key);
        var node = new SyntaxNode(new AgendaChapterAnnotation(source, result.Key, chapterIndex, isLocal), immutableNodes);

        return node;
    }

    /// <summary>
    /// This is a lazy iterator. A chapter whose own page is hidden still gets a node when
    /// HasVisibleSubChapters reports visible descendants, which keeps the parent row above visible
    /// children.
    /// </summary>
    private static IEnumerable<SyntaxNode> GenerateAgendaItemNodesCore(AgendaChapterObject source, IAgendaStructureResult structure)
    {
        for (var i = 0; i < structure.Chapters.Count; i++)
        {
            var currentChapter = structure.Chapters[i];

            // Only emit the node if it's actually visible, or if any of its sub-chapters are visible.
            if (currentChapter.Location.Page.IsVisible || CoreDesign.HasVisibleSubChapters(structure.Chapters, i))
            {
                yield return GenerateAgendaItemNode(source, structure, currentChapter, currentChapter.ChapterIndex);
            }
        }
    }

    /// <summary>
    /// Same filtering as the chapter-object overload, typed for table-of-contents sources so the
    /// switch below can dispatch to it.
    /// </summary>
    private static IEnumerable<SyntaxNode> GenerateAgendaItemNodesCore(AgendaTableOfContentObject source, IAgendaStructureResult structure)
    {
        for (var i = 0; i < structure.Chapters.Count; i++)
        {
            var currentChapter = structure.Chapters[i];

            // Only emit the node if it's actually visible, or if any of its sub-chapters are visible.
            if (currentChapter.Location.Page.IsVisible || CoreDesign.HasVisibleSubChapters(structure.Chapters, i))
            {
                yield return GenerateAgendaItemNode(source, structure, currentChapter, currentChapter.ChapterIndex);
            }
        }
    }

    /// <summary>
    /// This is not an iterator, so an unsupported source type throws NotSupportedException as soon
    /// as it is called, not when the result is enumerated.
    /// </summary>
    private static IEnumerable<SyntaxNode> GenerateAgendaItemNodes(IAgendaPageObject source, IAgendaStructureResult structure)
    {
        return source switch
        {
            AgendaChapterObject sourceAgendaChapterObject => GenerateAgendaItemNodesCore(sourceAgendaChapterObject, structure),
            AgendaTableOfContentObject sourceTableOfContents => GenerateAgendaItemNodesCore(sourceTableOfContents, structure),
            _ => throw new NotSupportedException($"Unknown source type [{source}]")
        };
    }

    /// <summary>
    /// Yields column nodes in the fixed order level, title, responsible, page number, skipping
    /// hidden columns. This order must match CreateGridColumns for the grid placement in
    /// MeasureChapter.
    /// </summary>
    private static IEnumerable<SyntaxNode> GenerateDataItemNodes(IAgendaPageObject source, IAgendaStructureResult structure, AgendaStructureChapterResult chapter, ChapterIndex chapterIndex)
    {
        if (IsVisible(AgendaColumnKeys.Structure.Level, structure))
        {
            // The level text is built from the chapter index, and its text flow holds that data
            // directly.
            ConcreteDataPointer dataPointer = new ConcreteDataPointer(CoreDesign.CreateChapterIndexText(chapterIndex));
            SyntaxNode node = new SyntaxNode(new TextFlowSyntaxAnnotation(source, dataPointer));
            // RenderColumnLevel finds this graphics annotation as a direct descendant of the
            // column node; without it the level column renders nothing.
            node = new SyntaxNode(new AgendaLevelChapterGraphicsAnnotation(source), node);
            yield return new SyntaxNode(new AgendaColumnAnnotation(source, AgendaColumnKeys.Structure.Level, SelectionScope.Standalone), node);
        }

        if (IsVisible(AgendaColumnKeys.Structure.Title, structure))
        {
            ConcreteDataPointer dataPointer = new ConcreteDataPointer(chapter.Data.Title);
            // The text flow takes its data from the label annotation wrapped around it, which
            // holds the concrete title.
            SyntaxNode node = new SyntaxNode(new TextFlowSyntaxAnnotation(source, InheritDataPointer.Instance));
            node = new SyntaxNode(new AgendaLabelSyntaxAnnotation(source, dataPointer, AgendaStructureColumnTarget.Title), node);
            yield return new SyntaxNode(new AgendaColumnAnnotation(source, AgendaColumnKeys.Structure.Title, SelectionScope.None), node);
        }

        if (IsVisible(AgendaColumnKeys.Structure.Responsible, structure))
        {
            ConcreteDataPointer dataPointer = new ConcreteDataPointer(chapter.Data.Responsible);
            SyntaxNode node = new SyntaxNode(new TextFlowSyntaxAnnotation(source, InheritDataPointer.Instance));
            node = new SyntaxNode(new AgendaLabelSyntaxAnnotation(source, dataPointer, AgendaStructureColumnTarget.Responsible), node);
            yield return new SyntaxNode(new AgendaColumnAnnotation(source, AgendaColumnKeys.Structure.Responsible, SelectionScope.None), node);
        }

        if (IsVisible(AgendaColumnKeys.Structure.PageNumber, structure))
        {
            // Page numbers are offset by one since the index is zero based
            ConcreteDataPointer dataPointer = new ConcreteDataPointer(Text.FromInline(new NumberRun(new Number(chapter.Location.Index + 1, SharedAgendaDesign.PageNumberFormat), TextStyle.Empty)));
            SyntaxNode node = new SyntaxNode(new TextFlowSyntaxAnnotation(source, dataPointer));
            node = new SyntaxNode(new AgendaPageNumberChapterAnnotation(source), node);
            yield return new SyntaxNode(new AgendaColumnAnnotation(source, AgendaColumnKeys.Structure.PageNumber, SelectionScope.Standalone), node);
        }
    }

    /// <summary>
    /// Looks up the source's own chapter in the structure and returns its index, or null when the
    /// structure has no such chapter.
    /// </summary>
    private static ChapterIndex? GetActiveIndex(AgendaChapterObject source, IAgendaStructureResult structure)
    {
        if (!structure.TryGetChapter(AgendaStructureChapterKey.CreateFrom(source.Key), out var result))
        {
            return null;
        }

        return result.ChapterIndex;
    }

    /// <summary>
    /// Level is auto-sized, and title is star-sized so it takes the remaining width. Responsible
    /// and page number are auto-sized with a minimum of 24. Each check mirrors one in
    /// GenerateDataItemNodes.
    /// </summary>
    private static IEnumerable<GridDimensionDefinition> CreateGridColumns(IAgendaStructureResult structure)
    {
        if (IsVisible(AgendaColumnKeys.Structure.Level, structure))
        {
            yield return GridDimensionDefinition.Auto;
        }

        if (IsVisible(AgendaColumnKeys.Structure.Title, structure))
        {
            yield return GridDimensionDefinition.Star;
        }

        if (IsVisible(AgendaColumnKeys.Structure.Responsible, structure))
        {
            yield return new GridDimensionDefinition(GridLength.Auto, 24, double.PositiveInfinity);
        }

        if (IsVisible(AgendaColumnKeys.Structure.PageNumber, structure))
        {
            yield return new GridDimensionDefinition(GridLength.Auto, 24, double.PositiveInfinity);
        }
    }

    /// <summary>
    /// Without an active index, an equal index, or a top-level candidate, the result is always
    /// visible.
    /// </summary>
    private static bool IsChapterIndexVisible(ChapterIndex? activeIndex, ChapterIndex candidateIndex)
    {
        if (activeIndex is null)
        {
            return true;
        }

        if (activeIndex.Equals(candidateIndex))
        {
            return true;
        }

        if (candidateIndex.Level.IsTopLevel)
        {
            return true;
        }

        // For candidates no deeper than the active one, the per-level indices are compared for
        // every level below both. A candidate is visible only if they all match, so an active
        // 2.3.1 keeps 2.4 but hides 1.2.
        if (candidateIndex.Level <= activeIndex.Level)
        {
            for (ChapterLevel level = ChapterLevel.MinLevel; level < candidateIndex.Level && level < activeIndex.Level; level = level.Increment())
            {
                if (candidateIndex.GetIndexForLevel(level) != activeIndex.GetIndexForLevel(level))
                {
                    return false;
                }
            }

            return true;
        }

        // Deeper candidates are visible only one level below the active chapter and only when cut
        // back to the active level they equal it: active 2.3 keeps 2.3.5 but not 2.3.5.1.
        return candidateIndex.Level == activeIndex.Level + 1 && candidateIndex.SetLevel(activeIndex.Level) == activeIndex;
    }

    /// <summary>
    /// A column counts as visible only when the structure has it, the result is non-null and its
    /// visibility is Visible; a missing column is treated as hidden.
    /// </summary>
    private static bool IsVisible(AgendaStructureColumnKey columnKey, IAgendaStructureResult structure)
    {
        return structure.TryGetColumn(columnKey, out AgendaStructureColumnResult? value) &&
            value is not null && value.Visibility == DimensionVisibility.Visible;
    }

    /// <summary>
    /// Returns null when the column has no level graphics node. Z-order, shape, fill and border are
    /// resolved on the graphics node, so the selectors in ApplyProperties reach the circle itself.
    /// </summary>
    private static UniformDecorator? RenderColumnLevel(ISyntaxNodePath path, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        var circleNode = path.GetDirectDescendents<AgendaLevelChapterGraphicsAnnotation>()
            .FirstOrDefault();

        if (circleNode == null)
        {
            return null;
        }

        var zIndex = properties.ResolveValue<int, ZOrderProperty>(circleNode);
        var shape = properties.ResolveValue<ShapeType, ShapeTypeProperty>(circleNode);
        var fillColor = properties.ResolveValue<Color, FillProperty>(circleNode);
        Color strokeColor = properties.ResolveValue<Color, BorderColorProperty>(circleNode);
        double strokeThickness = properties.ResolveValue<double, BorderThicknessProperty>(circleNode);
        double fontSize = 11;

        SyntaxNodePath<TextFlowSyntaxAnnotation>? textFlowPath = path.GetDescendents<TextFlowSyntaxAnnotation>(-1)
            .FirstOrDefault();

        if (textFlowPath != null)
        {
            fontSize = properties.ResolveValue<double, FontSizeProperty>(textFlowPath);
        }

        // Padding scales with the font: size 11 gives 3.3 on every side of the number.
        double fontPadding = fontSize * 0.3;
        // RenderToSingleChild may give null, and the null-conditional keeps a null child rather
        // than throwing.
        var children = childRenderer.RenderToSingleChild()?.WithMargin(new Thickness(fontPadding));

        var element = ShapeElement.Create(shape, circleNode).WithZOrder(zIndex)
                .WithBackgroundBrush(new SolidColorBrush(fillColor))
                .WithBorder(strokeThickness, strokeColor)
                .WithChild(children)
                ;
        
        double left = fontPadding;
        // At font size 11 this gives 2.6; it drops below zero once the font size is under 20/3.
        double middle = fontPadding * 2 - 4;
        double right = 0;

        // middle fills the right slot of the margin and right fills the bottom slot, with top 0,
        // so the font 11 margin is 3.3, 0, 2.6, 0.
        var decorator = UniformDecorator.Create().WithChild(element)
            .WithAlignment(HorizontalAlignment.Center, VerticalAlignment.Center)
            .WithMargin(new Thickness(left,0,middle,right))
            ;

        //The dot appear as center with its child even though it is surrounded by border.
        return decorator;
    }

    /// <summary>
    /// Wraps the rendered column in a border that takes the fill resolved for the column path, with
    /// 4 points of side margin.
    /// </summary>
    private static Border? RenderColumnNormal(ISyntaxNodePath path, AgendaColumnAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
    {
        var children = childRenderer.Render();
        Color color = properties.ResolveValue<Color, FillProperty>(path);
        var element = AgendaColumnElement.Create(path, annotation.ColumnKey, annotation.SelectionScope)
            .WithChildren(children);

        var border = Border.Create()
            .WithMargin(new Thickness(4, 0, 4, 0))
            .WithChild(element)
            .WithBackground(color);

        // Page-number cells are centred vertically and get their margin set again, with 12 points
        // on the left.
        if (annotation.ColumnKey == AgendaColumnKeys.Structure.PageNumber)
        {
            border = border.WithVerticalAlignment(VerticalAlignment.Center)
                .WithMargin(new Thickness(12, 0, 4, 0));
        }

        return border;
    }
}
