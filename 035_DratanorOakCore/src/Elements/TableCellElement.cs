/*
 * Links a bordered element to a syntax node path. Create wraps the path in a Node record and
 * passes it to DefaultStack.Add, and the constructor reads that Node back from the resulting
 * argument while handing GetBaseArgument's result to Border.
 */
using Dratanor.Elements;
using Dratanor.Elements.Controls;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.SyntaxStructure;



namespace Dratanor.Oak.Core.Elements
{
    public class TableCellElement : Border, TextNodePathElement
    {
        public static TableCellElement Create(ISyntaxNodePath nodePath)
            => new TableCellElement(CreateNode(nodePath));

        public TableCellElement(ElementNodeArgument arg) : base(GetBaseArgument(arg))
        {
            TableCellElementNode = arg.GetNode<Node>();
        }

        public ISyntaxNodePath NodePath => TableCellElementNode.NodePath;
        internal Node TableCellElementNode { get; }

        private static ElementNodeArgument CreateNode(ISyntaxNodePath nodePath)
            => DefaultStack.Add(new Node(nodePath));

        protected internal override T CreateInstance<T>(ElementNodeArgument arg) => (T)(object)new TableCellElement(arg);

        /// <summary>
        /// If the replacing node is a Node, it goes into the argument. Any other node type makes
        /// the argument keep this cell's own Node instead.
        /// </summary>
        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node) => base.GetNodesReplacedBy(node).Add(node as Node ?? TableCellElementNode);

        /// <summary>
        /// Returns an empty sequence, so the cell contributes no render artifacts of its own.
        /// </summary>
        protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object? data) => [];

        int INodePathElement.ZOrder => base.ZOrder;

        internal sealed record class Node(ISyntaxNodePath NodePath) : IElementNode
        {
            public void Deconstruct(out ISyntaxNodePath NodePath)
            {
                NodePath = this.NodePath;
            }
        }
    }
}
