/*
 * Opens an absolute http, https or mailto URL in the system's default handler and throws
 * NotSupportedException for any other scheme or relative input. Windows goes through the shell,
 * macOS through "open", and other platforms do nothing.
 */
using System.Buffers;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Dratanor.Library.Net;

public sealed class UrlNavigation : IUrlNavigation
{
    private static readonly SearchValues<string> s_allowedSchemes =
        SearchValues.Create([Uri.UriSchemeHttp, Uri.UriSchemeHttps, Uri.UriSchemeMailto], StringComparison.Ordinal);

    public void Navigate(string url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out Uri? uri) || !s_allowedSchemes.Contains(uri.Scheme))
        {
            throw new NotSupportedException("Navigation urls must use http, https, or mailto. To start an executable use IProcessRunner");
        }

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            ProcessStartInfo startInfo = new()
            {
                FileName        = url,
                UseShellExecute = true,
            };

            Process.Start(startInfo);
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            // Platforms other than Windows and macOS reach no branch and return without opening
            // anything.
            Process.Start("open", url);
        }
    }

}
