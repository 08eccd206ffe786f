/*
 * Streams an HTTP download to a file through a pooled buffer and reports progress in whole
 * percents. Only the headers are awaited first, so the body is copied as it arrives rather than
 * buffered. The response, content stream, file and buffer are each released in nested finally
 * blocks.
 */
using System;
using System.Buffers;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Dratanor.Library.Extensions;

public static class HttpClientExtensions
{
    public static async Task DownloadFileTaskAsync(this HttpClient httpClient, Uri address, string fileName, IProgress<int> progress, CancellationToken cancellationToken = default)
    {
        HttpResponseMessage response = await httpClient.GetAsync(address, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);

        try
        {
            response.EnsureSuccessStatusCode();

            // A missing Content-Length becomes -1, which totalRead never equals, so the loop then
            // ends only when a read returns 0.
            long totalBytes = response.Content.Headers.ContentLength ?? -1L;
            Stream contentStream = await response.Content.ReadAsStreamAsync();

            try
            {
                FileStream fileStream = new(fileName, FileMode.Create, FileAccess.Write, FileShare.None, 16384, true);

                try
                {
                    long totalRead = 0L;
                    var prevProgress = -1;
                    // Rent may return a larger array than requested, which is why reads use
                    // buffer.Length.
                    var buffer = ArrayPool<byte>.Shared.Rent(16384);
                    try
                    {
                        do
                        {
                            var read = await contentStream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
                            // At end of stream the method reports 100 and returns, and the finally
                            // blocks still run.
                            if (read == 0)
                            {
                                progress.Report(100);
                                return;
                            }

                            await fileStream.WriteAsync(buffer, 0, read, cancellationToken);

                            totalRead += read;
                            // Progress is reported only when the whole percentage changes:
                            // reaching 16384 of 200000 bytes gives 8.
                            var progress2 = (int)(totalRead * 100.0 / totalBytes);
                            if (progress2 == prevProgress)
                            {
                                continue;
                            }

                            prevProgress = progress2;
                            progress.Report(progress2);
                        } while (totalRead != totalBytes);
                    }
                    finally
                    {
                        ArrayPool<byte>.Shared.Return(buffer);
                    }
                }
                finally
                {
                    fileStream?.Dispose();
                }
            }
            finally
            {
                contentStream?.Dispose();
            }

        }
        finally
        {
            response?.Dispose();
        }
    }
}
