/*
 * Identifies a downloadable file by its URL and expected checksum, with value equality over both
 * strings.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Library.Net;

public struct WebFile : IEquatable<WebFile>
{
    public WebFile(string url, string checksum)
    {
        ArgumentNullException.ThrowIfNull(url);

        ArgumentNullException.ThrowIfNull(checksum);

        Url = url;
        Checksum = checksum;
    }

    public string Checksum { get; }

    public string Url { get; }

    /// <summary>
    /// The comparison is ordinal and case-sensitive. Checksums that differ only in hex letter case
    /// are unequal here, although DownloadFileClient accepts them as matching.
    /// </summary>
    public bool Equals(WebFile other)
    {
        return Checksum == other.Checksum && Url == other.Url;
    }

    public override bool Equals(object? obj)
    {
        return obj is WebFile other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Overflow in the multiply-add steps wraps instead of throwing.
        unchecked
        {
            int hashCode = 1309848896;

            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Checksum);

            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Url);

            return hashCode;
        }
    }
}
