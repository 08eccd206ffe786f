/*
 * Supplies binding nodes of a constrained type, either without input or computed from a
 * caller-provided context.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    internal interface IBindingNodeProvider<T>
        where T : IBindingNode
    {
        T GetBindingNode();
    }

    internal interface IBindingNodeProvider<T, TContext>
        where T : IBindingNode
    {
        T GetBindingNode(TContext context);
    }
}
