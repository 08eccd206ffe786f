namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Reads GRT files (saved page objects with their resources).
/// </summary>
public interface IGrtFileReader
{
}
