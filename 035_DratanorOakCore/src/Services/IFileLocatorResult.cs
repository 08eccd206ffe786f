namespace Dratanor.Oak.Core.Services;

/// <summary>
/// A file that a file locator found.
/// </summary>
public interface IFileLocatorResult
{
    string FilePath { get; }
}
