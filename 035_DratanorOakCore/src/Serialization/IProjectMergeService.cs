using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Serialization;

/// <summary>
/// Both merges return the merged project together with notifications about the merge.
/// </summary>
public interface IProjectMergeService
{
    (Project, ImmutableArray<IProjectMergeNotification>) MergeThreeWay(Project server, Project current, Project working);

    (Project, ImmutableArray<IProjectMergeNotification>) MergeTwoWay(Project project1, Project project2);
}
