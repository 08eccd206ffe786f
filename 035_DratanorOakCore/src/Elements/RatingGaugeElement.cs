/*
 * Binds a syntax node path to a shape element that renders as a plain rectangle filled with the
 * background brush and outlined with the border pen. Create wraps the path in a Node, adds it to
 * the default stack and hands the argument to the constructor, which reads the Node back.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls;
using Dratanor.Elements.Primitives;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Elements;

public class RatingGaugeElement : Dratanor.Elements.Controls.Shape, IRectangleGizmoElement
	{
	public static RatingGaugeElement Create(ISyntaxNodePath nodePath) => new RatingGaugeElement(CreateNode(nodePath));

	public RatingGaugeElement(ElementNodeArgument arg) : base(Element.GetBaseArgument(arg))
		{
		RatingGaugeElementNode = arg.GetNode<Node>();
		}

	public ISyntaxNodePath NodePath => RatingGaugeElementNode.NodePath;

	internal Node RatingGaugeElementNode { get; }

	/// <summary>
	/// The stack's returned argument is what the constructor later searches for the Node.
	/// </summary>
	private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath) => DefaultStack.Add(Node.Create(nodePath));

	protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new RatingGaugeElement(arg);

	/// <summary>
	/// A replacing Node wins, while other node types leave the current Node in the argument.
	/// </summary>
	protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) => base.GetNodesReplacedBy(node).Add(node as Node ?? RatingGaugeElementNode);

	protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
		{
		yield return new RectangleArtifact(
			bounds, ZOrder, BackgroundBrush, Pen.Create(BorderColor, Border)
			);
		}

	int IRectangleGizmoElement.ZOrder => ZOrder;

	/// <summary>
	/// The private constructor means instances come only from Create.
	/// </summary>
	internal sealed class Node : IElementNode
		{
		internal static Node Create(ISyntaxNodePath nodePath) => new Node(nodePath);
		Node(ISyntaxNodePath nodePath)
			{
			NodePath = nodePath;
			}

		public ISyntaxNodePath NodePath { get; }
		}
	}
