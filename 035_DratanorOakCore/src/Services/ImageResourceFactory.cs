/*
 * Forwards each request to ImageResource's static FromFile or FromStream and passes the key
 * generator along unchanged. A located file is loaded through its FilePath, so both file routes
 * end in the same call.
 */
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using System.IO;

namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Makes image resources from files, located files and streams, through <see cref="ImageResource"/>.
/// </summary>
public sealed class ImageResourceFactory : IImageResourceFactory
{
    public ImageResource FromFile(string filePath, Func<ImmutableByteArray, ResourceItemKey> keyGenerator) =>
        ImageResource.FromFile(filePath, keyGenerator);

    public ImageResource FromFileLocatorResult(IFileLocatorResult result, Func<ImmutableByteArray, ResourceItemKey> keyGenerator) =>
        ImageResource.FromFile(result.FilePath, keyGenerator);

    public ImageResource FromStream(string name, Stream stream, Func<ImmutableByteArray, ResourceItemKey> keyGenerator) =>
        ImageResource.FromStream(name, stream, keyGenerator);
}
