/*
 * Shadow styles keyed to Office integers, with -2 marking a mixed selection.
 */
namespace Dratanor.Office.Augmentation
{
    public enum ShadowStyle
    {
        ShadowStyleMixed = -2,  // msoTriStateMixed
        ShadowStyleInnerShadow = 1,  // msoShadowStyleInnerShadow
        ShadowStyleOuterShadow = 2,  // msoShadowStyleOuterShadow
    }
}
