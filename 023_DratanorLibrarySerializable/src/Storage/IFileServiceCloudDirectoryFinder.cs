/*
 * Finds and returns the available cloud directories as an immutable array.
 */
using System.Collections.Immutable;

namespace Dratanor.Library.Serializable.Storage;

public interface IFileServiceCloudDirectoryFinder
{
    ImmutableArray<IFileServiceCloudDirectory> FindDirectories();
}
