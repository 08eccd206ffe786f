/*
 * Adds a fluent setter that copies the node with a new default size and passes it to WithNode.
 */
namespace Dratanor.Elements.Controls
{
    public static class UniformDecoratorExtensions
    {
        public static T WithDefaultSize<T>(this T self, double defaultsize) where T : UniformDecorator
        {
            return self.WithNode(self.UniformDecoratorNode.WithDefaultSize(defaultsize));
        }
    }
}
