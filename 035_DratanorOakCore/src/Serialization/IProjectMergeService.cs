/*
 * Merges projects three-way from server, current and working versions, or two-way from two
 * projects, returning the merged project with an immutable array of notifications.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Serialization;

public interface IProjectMergeService
{
    (Project Project, ImmutableArray<IProjectMergeNotification> Notifications) MergeThreeWay(Project server, Project current, Project working);

    (Project Project, ImmutableArray<IProjectMergeNotification> Notifications) MergeTwoWay(Project project1, Project project2);
}
