/*
 * Describes a shape whose extra state is an immutable node holding an image path. Instances are
 * built from a node stack, and the constructor takes this shape's node from it. WithImage makes a
 * new node and passes it to WithNode. During node replacement the current node is kept unless an
 * image node is supplied. Rendering reads the file's bytes on each call and yields one image
 * artifact.
 */
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Controls.Shapes;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Immutability;
using System.Collections.Generic;

namespace Dratanor.Elements.Controls.Shapes
{
    public class ImageShape : Shape
    {
        public ImageShape(ElementNodeArgument arg)
            : base(Element.GetBaseArgument(arg))
        {
            ImageShapeNode = arg.GetNode<Node>();
        }

        internal sealed class Node : IElementNode
        {
            public Node(string pathToImage)
            {
                PathToImage = pathToImage;
            }

            public string PathToImage { get; }

            internal static Node Create()
            {
                return new Node(string.Empty);
            }

            internal Node WithImage(string pathToImage)
            {
                return new Node(pathToImage);
            }
        }

        /// <summary>
        /// Extends Shape's default stack with an empty-path node, so the default instance draws an
        /// empty image.
        /// </summary>
        public static ElementNodeArgument DefaultStack { get; } = Shape.DefaultStack.Add(Node.Create());

        internal Node ImageShapeNode { get; }

        public string PathToImage { get { return ImageShapeNode.PathToImage; } }



        /// <summary>
        /// Static initializers run in textual order, so DefaultStack is already set here; Create
        /// returns this one shared object each time.
        /// </summary>
        private static ImageShape s_defaultInstance = new ImageShape(DefaultStack);

        protected internal override T CreateInstance<T>(ElementNodeArgument arg)
        {
            return new ImageShape(arg) as T;
        }

        public static ImageShape Create()
        {
            return s_defaultInstance;
        }

        protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
        {
            // When the incoming node is not an image node, the current path node is kept.
            return base.GetNodesReplacedBy(node).Add(node as Node ?? ImageShapeNode);
        }

        protected override IEnumerable<IRenderArtifact> RenderControl(Rectangle bounds, object data)
        {
            // An empty path (no picture given yet) draws an empty image.
            var content = PathToImage.Length == 0 ? ImmutableByteArray.Empty : ImmutableByteArray.Create(System.IO.File.ReadAllBytes(PathToImage));
            // The hash is taken from the read bytes.
            yield return new ImageArtifact(bounds, ZOrder, content, content.ToHash());
        }


    }

    public static class ImageShapeExtensions
    {
        public static T WithImage<T>(this T self, string pathToImage) where T : ImageShape
        {
            // A new node is built for the path, leaving the existing node unchanged.
            return self.WithNode<T>(self.ImageShapeNode.WithImage(pathToImage));
        }
    }
}
