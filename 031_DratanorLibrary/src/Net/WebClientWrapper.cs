/*
 * Adapts an injected HttpClient to IWebClient, copying a response body into a caller's stream or
 * into a file.
 */
using Dratanor.Library.Extensions;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dratanor.Library.Net
{
    public class WebClientWrapper : IWebClient
    {
        private readonly HttpClient _httpClient;

        public WebClientWrapper(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task DownloadFileAsync(Uri address, Stream stream)
        {
            Stream responseStream = await _httpClient.GetStreamAsync(address);

            // Only the response stream is disposed here; the destination stream stays open and
            // belongs to the caller.
            using (responseStream)
            {
                await responseStream.CopyToAsync(stream);
            }
        }

        public async Task DownloadFileTaskAsync(Uri address, string fileName)
        {
            // FileMode.Create replaces any existing file at this path before the body is copied
            // in.
            using var fileStream = new FileStream(fileName, FileMode.Create);

            await DownloadFileAsync(address, fileStream);
        }

        public Task DownloadFileTaskAsync(Uri address, string fileName, IProgress<int> progress)
        {
            return _httpClient.DownloadFileTaskAsync(address, fileName, progress);
        }
    }
}
