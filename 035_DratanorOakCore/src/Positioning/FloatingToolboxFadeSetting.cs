/*
 * Quick is 0, the default value; Normal implicitly takes 1.
 */
namespace Dratanor.Oak.Core.Positioning
{
    public enum FloatingToolboxFadeSetting
    {
        Quick = 0,

        Normal
    }
}
