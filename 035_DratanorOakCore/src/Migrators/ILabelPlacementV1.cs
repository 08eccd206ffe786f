namespace Dratanor.Oak.Core.Migrators;

/// <summary>
/// The first label placement format (one internal and one external placement); it is read only to
/// be migrated to the per-chart label settings.
/// </summary>
[Obsolete("This interface is only kept to support backwards compatibility (migrations).")]
public interface ILabelPlacementV1
{
}
