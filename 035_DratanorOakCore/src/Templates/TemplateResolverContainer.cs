namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateResolverContainer : ITemplateResolverContainer
{
    private readonly IEnumerable<ITemplateResolver> _resolvers;

    public TemplateResolverContainer(IEnumerable<ITemplateResolver> resolvers)
    {
        _resolvers = resolvers;
    }

    /// <summary>
    /// The first resolver in registration order that handles the pointer resolves it; none gives null.
    /// </summary>
    public Task<ITemplate?> GetTemplate(ITemplatePointer pointer)
    {
        var resolver = _resolvers.FirstOrDefault(x => x.CanHandle(pointer));
        return resolver is null ? Task.FromResult<ITemplate?>(null) : resolver.GetTemplate(pointer);
    }
}
