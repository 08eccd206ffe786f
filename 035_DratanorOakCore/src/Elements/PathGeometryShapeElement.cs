/*
 * Binds a syntax node path and a path geometry to a shape element that renders as one path
 * artifact stretched uniformly into its bounds. Create adds a Node record to the default stack,
 * and the constructor takes that Node back out of the argument, so the element's properties read
 * from that record. Replacement and instance creation pass the Node along.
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

public class PathGeometryShapeElement : Dratanor.Elements.Controls.Shape, IRectangleGizmoElement
	{
	public static PathGeometryShapeElement Create(ISyntaxNodePath nodePath, PathGeometry pathGeometry) => new PathGeometryShapeElement(CreateNode(nodePath, pathGeometry));

	public PathGeometryShapeElement(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
		{
		PathShapeElementNode = arg.GetNode<Node>();
		}

	public ISyntaxNodePath NodePath => PathShapeElementNode.NodePath;
	public PathGeometry PathGeometry => PathShapeElementNode.PathGeometry;

	internal Node PathShapeElementNode { get; }

	private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath, PathGeometry pathGeometry) => DefaultStack.Add(new Node(nodePath, pathGeometry));

	/// <summary>
	/// Returns a new instance of this element type built from the given argument.
	/// </summary>
	protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new PathGeometryShapeElement(arg);


	/// <summary>
	/// When the replacing node is a Node it takes over; otherwise the existing Node is added again,
	/// so the geometry survives.
	/// </summary>
	protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) => base.GetNodesReplacedBy(node).Add(node as Node ?? PathShapeElementNode);

	protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
		{
		yield return PathArtifact.CreateUniformStretched(
			bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border),
			PathGeometry
			);
		}

	/// <summary>
	/// Exposes the inherited ZOrder through the IRectangleGizmoElement interface.
	/// </summary>
	int IRectangleGizmoElement.ZOrder => ZOrder;

	internal sealed record Node(
		ISyntaxNodePath NodePath,
		PathGeometry PathGeometry
		) : IElementNode;
	}
