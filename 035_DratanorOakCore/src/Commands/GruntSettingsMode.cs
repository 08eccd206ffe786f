/*
 * Identifies a settings area, one member per area from License to Connections.
 */
namespace Dratanor.Oak.Core.Commands
{
    public enum GruntSettingsMode
    {
        License,
        Support,
        DownloadCenter,
        Preferences,
        Localization,
        Diagnostics,
        Connections,
    }
}
