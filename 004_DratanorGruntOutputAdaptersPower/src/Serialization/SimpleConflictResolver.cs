using System.Collections.Immutable;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    /// <summary>
    /// A simple conflict resolver: the second variant is used if the first has no page objects and the second has some, otherwise the first variant is used
    /// </summary>
    public class SimpleConflictResolver : IConflictResolver
    {
        /// <summary>
        /// See <see cref="IConflictResolver.ResolveSlideConflict"/>
        /// </summary>
        public (MergeSlideVariant, ImmutableArray<IProjectMergeNotification>) ResolveSlideConflict(MergeSlideVariant variant1, MergeSlideVariant variant2)
        {
            if (variant1.Page.Objects.Length == 0 && variant2.Page.Objects.Length > 0)
            {
                return (variant2, ImmutableArray.Create<IProjectMergeNotification>(new SerializationSyncronizationNotificationSlideConflict(variant2.PageBinding.SlideId)));
            }
            else
            {
                return (variant1, ImmutableArray.Create<IProjectMergeNotification>(new SerializationSyncronizationNotificationSlideConflict(variant1.PageBinding.SlideId)));
            }
        }
    }
}
