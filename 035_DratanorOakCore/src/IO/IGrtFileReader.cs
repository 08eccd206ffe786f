using System.IO;
namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Reads GRT files (saved page objects with their resources).
/// </summary>
public interface IGrtFileReader
{
    GrtFileHeader ReadHeader(Stream stream);

    GrtFileMeta ReadMeta(string path);

    ResourceDataPackage ReadResourcePackage(string path);
}
