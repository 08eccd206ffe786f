/*
 * Alignment of a title label placed outside: near, middle or far.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum TitleOutsideLabelAlignment
{
    Near,

    Middle,

    Far,
}
