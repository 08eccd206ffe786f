/*
 * Holds the software identifier as a compile-time string constant.
 */
namespace Dratanor.Oak.Core
{
    public static class GruntProduct
    {
        public const string SoftwareId = "YOUR_SOFTWARE_ID";
    }
}
