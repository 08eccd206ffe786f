using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Color = Grunt.Chromatics.Color;

namespace Dratanor.Oak.Core.Elements;

/// <summary>
///     An element that displays a gauge shape.
/// </summary>
public class GaugeElement : Shape
{
    #region constructors
    /// <summary>
    /// Builds the element from a fresh node holding only the path and gauge type.
    /// </summary>
    public static GaugeElement Create(ISyntaxNodePath nodePath, GaugeType gaugeType) =>
        new(CreateNode(nodePath, gaugeType));

    /// <summary>
    ///     Called by elements to create instances.
    /// </summary>
    /// <param name="arg">The argument for the element.</param>
    public GaugeElement(ElementNodeArgument arg) : base(GetBaseArgument(arg)) =>
        GaugeElementNode = arg.GetNode<Node>();
    #endregion

    #region properties
    internal Node GaugeElementNode { get; }

    /// <summary>
    ///     Gets the gauge type.
    /// </summary>
    public GaugeType GaugeType => GaugeElementNode.GaugeType;

    public ISyntaxNodePath NodePath => GaugeElementNode.NodePath;

    #endregion

    #region methods
    /// <summary>
    ///     Creates a node.
    /// </summary>
    private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, GaugeType gaugeType) =>
        DefaultStack.Add(Node.Create(nodePath, gaugeType));

    /// <summary>
    ///     Creates an instance of the element.
    /// </summary>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new GaugeElement(arg);

    /// <summary>
    ///     Replaces the node.
    /// </summary>
    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) =>
        base.GetNodesReplacedBy(node).Add(node as Node ?? GaugeElementNode);

    /// <summary>
    ///     Renders a shape.
    /// </summary>
    protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data)
    {
        // The gauge is drawn as a single rectangle filling the given bounds, with the element's
        // background, border colour and border thickness.
        yield return new RectangleArtifact(bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border),
            null);
    }
    #endregion

    /// <summary>
    /// Holds the data specific to a gauge; it is immutable, so changes go through a new node passed
    /// to node replacement.
    /// </summary>
    internal sealed class Node : IElementNode
    {
        public Node(ISyntaxNodePath nodePath, GaugeType type)
        {
            NodePath = nodePath;
            GaugeType = type;
        }

        public GaugeType GaugeType { get; }

        public ISyntaxNodePath NodePath { get; }

        internal static Node Create(ISyntaxNodePath nodePath, GaugeType gaugeType) => new(nodePath, gaugeType);
    }
}
