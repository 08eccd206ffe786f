/*
 * Exposes Constants.vbCr and Constants.vbCrLf as line-break strings.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public static class PowerPointEnvironment
    {
        public static string CarriageReturn => Constants.vbCr;
        public static string NewLine => Constants.vbCrLf;
    }
}
