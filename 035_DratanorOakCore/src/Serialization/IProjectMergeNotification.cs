namespace Dratanor.Oak.Core.Serialization;

/// <summary>
/// A notice raised while merging two or three versions of a project (a conflict that was resolved,
/// or data that could not be read).
/// </summary>
public interface IProjectMergeNotification
{
}
