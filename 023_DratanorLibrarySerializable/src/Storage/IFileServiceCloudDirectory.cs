/*
 * Converts a path string into an IFilePath through HandlePath.
 */
namespace Dratanor.Library.Serializable.Storage;

public interface IFileServiceCloudDirectory
{
    IFilePath HandlePath(string path);
}
