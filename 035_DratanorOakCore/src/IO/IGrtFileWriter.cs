namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Writes GRT files (saved page objects with their resources).
/// </summary>
public interface IGrtFileWriter
{
}
