/*
 * X is 1, Y is 2 and Both is 3, which equals X|Y; the value 0 names no member.
 */
namespace Dratanor.Oak.UI.Controls
{
    public enum TidyDirection
    {
        X = 1,
        Y = 2,
        Both = 3
    }
}
