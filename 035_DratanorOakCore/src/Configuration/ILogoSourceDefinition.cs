/*
 * Describes a logo source; IsSame compares two sources and WithIsEnabled returns one with the new
 * flag.
 */
namespace Dratanor.Oak.Core.Configuration;

public interface ILogoSourceDefinition
{
    bool CanDelete { get; }
    string Caption { get; }
    bool IsEnabled { get; }
    bool IsSame(ILogoSourceDefinition other);
    ILogoSourceDefinition WithIsEnabled(bool enabled);
}
