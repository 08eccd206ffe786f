/*
 * Three-state enabled answer, in which Unhandled is a value distinct from both True and False.
 */
namespace Dratanor.Office.Extensibility
{
    public enum EnabledState
    {
        True,
        False,
        Unhandled
    }
}
