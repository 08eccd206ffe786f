using System.IO;
using System.Net.Http;

namespace Grunt.Api.Client;

/// <summary>
/// Puts a blob to, or gets it from, a storage URL signed with a shared access signature, as the
/// template drafts and downloads hand them out.
/// </summary>
public static class SasBlob
{
    private static readonly HttpClient s_client = new();

    public static async Task UploadFileAsync(string sasUrl, Stream stream)
    {
        using var request = new HttpRequestMessage(HttpMethod.Put, sasUrl) { Content = new StreamContent(stream) };
        request.Headers.Add("x-ms-blob-type", "BlockBlob");
        using var response = await s_client.SendAsync(request).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
    }

    public static async Task DownloadFileAsync(string sasUrl, Stream stream)
    {
        using var response = await s_client.GetAsync(sasUrl, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        await response.Content.CopyToAsync(stream).ConfigureAwait(false);
    }
}
