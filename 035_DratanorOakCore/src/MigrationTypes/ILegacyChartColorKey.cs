namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// The colour key older charts stored (automatic, a colour scheme or a single colour); it is read
/// only to be migrated to colour pointers.
/// </summary>
public interface ILegacyChartColorKey
{
}
