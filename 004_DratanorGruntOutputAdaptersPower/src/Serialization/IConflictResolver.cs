using System.Collections.Immutable;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// Merges two conflicting slide variants into one and returns notifications describing the
    /// resolution.
    /// </summary>
    public interface IConflictResolver
    {
        (MergeSlideVariant, ImmutableArray<ISerializationSyncronizationNotification>) ResolveSlideConflict(MergeSlideVariant variant1, MergeSlideVariant variant2);
    }
}
