/*
 * Wraps System.Version for ordering the running OS version against fixed reference versions; both
 * comparison and OlderThan delegate to Version.CompareTo.
 */
using System;

namespace Dratanor.Library
{
    public sealed class WindowsVersion : IComparable<WindowsVersion>
    {
        public static WindowsVersion GetCurrent()
        {
            return new WindowsVersion(System.Environment.OSVersion.Version);
        }

        /// <summary>
        /// Two-part versions compare below any version with the same major and minor plus a build,
        /// so a current 10.0.19045 is not OlderThan(Windows10).
        /// </summary>
        public static WindowsVersion Windows10 { get; } = new WindowsVersion(new Version(10, 0));

        public static WindowsVersion Windows7 { get; } = new WindowsVersion(new Version(6, 1));

        public static WindowsVersion Windows8_1 { get; } = new WindowsVersion(new Version(6, 3));

        public static WindowsVersion Windows8 { get; } = new WindowsVersion(new Version(6, 2));

        private readonly Version _version;

        private WindowsVersion(Version version)
        {
            _version = version ?? throw new ArgumentNullException("version");
        }

        public int CompareTo(WindowsVersion other)
        {
            // Null throws rather than ordering before every instance as Version.CompareTo would.
            if (other == null)
                throw new ArgumentNullException("other");

            return _version.CompareTo(other._version);
        }

        public bool OlderThan(WindowsVersion v)
        {
            return CompareTo(v) < 0;
        }

        public override string ToString()
        {
            return _version.ToString();
        }
    }
}
