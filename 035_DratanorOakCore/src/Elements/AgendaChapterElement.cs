/*
 * Shows an agenda chapter as a panel that hands measuring, arranging and background drawing to the
 * design reached through Structure.Master.Design. The element itself adds padding and a solid
 * background colour. Measure and arrange give the design a size or rectangle shrunk by the
 * padding. The context object the design returns from each step is passed back alongside the child
 * results.
 */
using Dratanor.Elements.Results;
using System.Linq;

namespace Dratanor.Oak.Core.Elements;

using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.SyntaxStructure;
using global::Grunt.Chromatics;

public sealed class AgendaChapterElement : Panel {
    /// <summary>
    /// Starts with a transparent background and zero padding; WithBackgroundColor and WithPadding
    /// change these.
    /// </summary>
    public static AgendaChapterElement Create(ISyntaxNodePath nodePath, IAgendaStructureResult structure, bool isActive) => new(CreateNode(nodePath, structure, isActive, Colors.Transparent, Thickness.Zero));

    public AgendaChapterElement(ElementNodeArgument arg) : base(GetBaseArgument(arg)) {
        Node = arg.GetNode<DataNode>();
    }

    public Color BackgroundColor => Node.BackgroundColor;
    public bool IsActive => Node.IsActive;
    internal DataNode Node { get; }

    public ISyntaxNodePath NodePath => Node.NodePath;
    public Thickness Padding => Node.Padding;
    public IAgendaStructureResult Structure => Node.Structure;

    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, IAgendaStructureResult structure,
        bool isActive, Color backgroundColor, Thickness padding) => Panel.DefaultStack.Add(new DataNode(nodePath, structure, isActive, backgroundColor, padding));

    /// <summary>
    /// Moves the origin in by the left and top padding and shrinks the size through
    /// HelperDeflateSize.
    /// </summary>
    private static Rectangle HelperDeflateRect(Rectangle rt, Thickness th)
        => new(new Point(rt.Left + th.Left, rt.Top + th.Top), HelperDeflateSize(rt.Size, th));

    /// <summary>
    /// Each dimension is clamped at zero: width 10 with left padding 8 and right padding 6 gives 0,
    /// not -4.
    /// </summary>
    private static Size HelperDeflateSize(Size source, Thickness thickness) {
        return new Size(
            Math.Max(0.0, source.Width - thickness.Left - thickness.Right),
            Math.Max(0.0, source.Height - thickness.Top - thickness.Bottom)
        );
    }

    protected override (Size, ImmutableArray<ArrangeResult>, object?) ArrangeOverride(
        MeasureResult measureResult, Size arrangeSize) {
        var bounds = new Rectangle(arrangeSize);
        var deflated = HelperDeflateRect(bounds, Padding);
        // The design arranges the children inside the padded-in rectangle, and its context is
        // returned as the third item.
        var arrangeResult = Structure.Master.Design.ArrangeChapter(measureResult, deflated, Children, Structure);
        return (arrangeSize, arrangeResult.Children, arrangeResult.Context);
    }

    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new AgendaChapterElement(arg);

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        => base.GetNodesReplacedBy(node).Add(node as DataNode ?? Node);

    protected override (Size, ImmutableArray<MeasureResult>, object?) MeasureOverride(
        Size availableSize) {
        var deflatedSize = HelperDeflateSize(availableSize, Padding);
        var measureResult = Structure.Master.Design.MeasureChapter(deflatedSize, Children, Structure);
        // The reported size is the design's size with the padding added back.
        var paddedSize = new Size(
            measureResult.Size.Width + Padding.Left + Padding.Right,
            measureResult.Size.Height + Padding.Top + Padding.Bottom);
        // Padding is added back even when the deflated size was clamped to zero, so the reported
        // size is never smaller than the padding.
        return (paddedSize, measureResult.Children, measureResult.Context);
    }

    /// <summary>
    /// The background rectangle is put ahead of the design's artifacts in the sequence, with a
    /// transparent zero-width pen so only its fill shows.
    /// </summary>
    protected override (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(Rectangle bounds, object? data) {
        var designResult = Structure.Master.Design.DrawChapterBackground(bounds, Structure, data);
        var propertiesArtifact = new RectangleArtifact(bounds, ZOrder, new SolidColorBrush(BackgroundColor), Pen.Create(Colors.Transparent, 0), null);
        var artifacts = designResult.Artifacts.Prepend(propertiesArtifact);
        return (bounds, artifacts);
    }

    /// <summary>
    /// The record with-expression copies the DataNode with one field changed, and WithNode receives
    /// the copy.
    /// </summary>
    public AgendaChapterElement WithBackgroundColor(Color backgroundColor) => WithNode<AgendaChapterElement>(Node with { BackgroundColor = backgroundColor });
    public AgendaChapterElement WithPadding(Thickness padding) => WithNode<AgendaChapterElement>(Node with { Padding = padding });

    /// <summary>
    /// Immutable data behind the element; the public properties above all read from it.
    /// </summary>
    internal sealed record DataNode(
        ISyntaxNodePath NodePath,
        IAgendaStructureResult Structure,
        bool IsActive,
        Color BackgroundColor,
        Thickness Padding)
        : IElementNode;
}
