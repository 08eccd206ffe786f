/*
 * Carriage-return and line-break strings, named after the VB constants.
 */
namespace Dratanor.PowerPoint
{
	public static class Constants
	{
		public static string vbCrLf => "\r\n";
		public static string vbCr => "\r";
	}
}
