/*
 * String constants for the debug and production API base URLs and a software identifier.
 */
namespace Dratanor.Oak.Composition
{
    public static class WebConstants
    {
        public const string ApiUrlDebug = "http://api.test.example/";
        // production api url
        public const string ApiUrlProduction = "https://api.example/";

        /// <summary>
        /// Const values are copied into each calling assembly at compile time, so those callers
        /// must be rebuilt after a change.
        /// </summary>
        public const string SoftwareId = "YOUR_SOFTWARE_ID";
    }
}
