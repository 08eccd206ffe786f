namespace Dratanor.Oak.Core.Filtering;

/// <summary>
/// Whether suggested filters include or exclude what they pick; bit flags, so a request can ask
/// for both.
/// </summary>
[Flags]
public enum InclusionType
{
    Include = 1 << 0,
    Exclude = 1 << 1,
}
