/*
 * Exposes a provider that returns all of its image resources as one immutable array.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core
{
    public interface IImageResourceProvider
    {
        ImmutableArray<Resources.IImageResource> GetResources();
    }
}
