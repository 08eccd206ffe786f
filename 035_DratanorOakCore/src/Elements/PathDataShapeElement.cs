/*
 * Wraps a syntax node path and vector path data in a shape element that renders as one path
 * artifact stretched uniformly into the given bounds. Create builds a Node record, adds it to the
 * default stack and passes the resulting argument to the constructor, which reads the Node back
 * out. The public properties read through that Node.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.VectorPath;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Elements;

public class PathDataShapeElement : Dratanor.Elements.Controls.Shape, IRectangleGizmoElement
	{
	public static PathDataShapeElement Create(ISyntaxNodePath nodePath, PathData pathData) => new PathDataShapeElement(CreateNode(nodePath, pathData));

	public PathDataShapeElement(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
		{
		PathShapeElementNode = arg.GetNode<Node>();
		}

	public ISyntaxNodePath NodePath => PathShapeElementNode.NodePath;
	public PathData PathData => PathShapeElementNode.PathData;

	internal Node PathShapeElementNode { get; }

	private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, PathData pathData) => DefaultStack.Add(new Node(nodePath, pathData));

	/// <summary>
	/// Rebuilds this element type from an argument, so a copy keeps its Node.
	/// </summary>
	protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new PathDataShapeElement(arg);


	/// <summary>
	/// A replacing Node takes its place; any other node type keeps the current Node, so the
	/// argument always holds one.
	/// </summary>
	protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) => base.GetNodesReplacedBy(node).Add(node as Node ?? PathShapeElementNode);

	protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
		{
		// The fill and the border pen come from the inherited shape properties.
		yield return PathDataArtifact.CreateUniformStretched(
			bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border),
			PathData
			);
		}

	int IRectangleGizmoElement.ZOrder => ZOrder;

	internal sealed record Node(
		ISyntaxNodePath NodePath,
		PathData PathData
		) : IElementNode;
	}
