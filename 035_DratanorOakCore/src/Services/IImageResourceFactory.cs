/*
 * Builds an ImageResource from a file path, a file locator result, or a named stream. Each
 * overload takes a keyGenerator that maps an ImmutableByteArray to the ResourceItemKey, so the
 * caller decides how the key is derived.
 */
using Dratanor.Library.Net;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using System.IO;

namespace Dratanor.Oak.Core.Services;

public interface IImageResourceFactory
{
    ImageResource FromFile(
        string filePath,
        Func<ImmutableByteArray, ResourceItemKey> keyGenerator);
    ImageResource FromFileLocatorResult(
        IFileLocatorResult result,
        Func<ImmutableByteArray, ResourceItemKey> keyGenerator);
    ImageResource FromStream(
        string name,
        Stream stream,
        Func<ImmutableByteArray, ResourceItemKey> keyGenerator);
}
