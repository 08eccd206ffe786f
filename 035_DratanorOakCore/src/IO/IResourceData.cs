namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Data that is copied to the clipboard or saved to a file in the program's own format: a page
/// object with its resources, or a set of modifiers.
/// </summary>
public interface IResourceData
{
}
