/*
 * Passes GetResources straight through to an owned GruntImageResourceProvider, so it returns that
 * provider's cached built-in icon set.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Resources
{
    public class SimpleImageResourceProvider : IImageResourceProvider
    {
        public ImmutableArray<IImageResource> GetResources()
        {
            return _builtInProvider.GetResources();
        }

        private readonly GruntImageResourceProvider _builtInProvider = new GruntImageResourceProvider();
    }
}
