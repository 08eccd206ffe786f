/*
 * Resolves two conflicting merge slide variants into one variant and returns it together with the
 * notifications produced along the way.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public interface IConflictResolver
    {
        (MergeSlideVariant, ImmutableArray<IProjectMergeNotification>) ResolveSlideConflict(MergeSlideVariant variant1, MergeSlideVariant variant2);
    }
}
