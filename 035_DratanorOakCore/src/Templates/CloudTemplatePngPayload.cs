/*
 * Pairs a blob id with a file cache lease, exposes the lease's file path, and disposing the
 * payload disposes the lease.
 */
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Templates;

public record CloudTemplatePngPayload(string BlobId, IFileCacheLease Lease) : IDisposable
{
    public string FilePath => Lease.FilePath;

    public void Dispose()
    {
        Lease.Dispose();
    }
}
