namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// A node of the tree that links the document model to the presentation: the project, its
    /// pages and their objects.
    /// </summary>
    public interface IBindingNode
    {
    }
}
