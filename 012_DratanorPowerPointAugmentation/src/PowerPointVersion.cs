using System;
using System.Globalization;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The version of the running PowerPoint: its major version and its build; later builds of a
    /// version compare greater.
    /// </summary>
    public readonly struct PowerPointVersion : IComparable<PowerPointVersion>
    {
        /// <summary>
        /// The first build of the April 2018 release (version 1804).
        /// </summary>
        public static readonly PowerPointVersion Version1804 = new PowerPointVersion("16.0", "9226");

        public PowerPointVersion(string version, string build)
        {
            Version = version;
            Build = build;
        }

        public string Version { get; }

        public string Build { get; }

        private (int Major, int Build) Key => (ParseLeading(Version), ParseLeading(Build));

        private static int ParseLeading(string value) =>
            int.TryParse((value ?? "").Split('.')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;

        public int CompareTo(PowerPointVersion other) => Key.CompareTo(other.Key);

        public static bool operator >=(PowerPointVersion left, PowerPointVersion right) => left.CompareTo(right) >= 0;

        public static bool operator <=(PowerPointVersion left, PowerPointVersion right) => left.CompareTo(right) <= 0;

        public static bool operator >(PowerPointVersion left, PowerPointVersion right) => left.CompareTo(right) > 0;

        public static bool operator <(PowerPointVersion left, PowerPointVersion right) => left.CompareTo(right) < 0;

        public override string ToString() => $"{Version}.{Build}";
    }
}
