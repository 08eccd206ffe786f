/*
 * Emits the screentip property from a fixed Property value or from a Callback.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class ScreentipAttribute : PropertyValueRibbonAttribute
    {
        public ScreentipAttribute(Property screentip) : base(screentip, "screentip")
        {
        }

        public ScreentipAttribute(Callback callback) : base(callback, "screentip")
        {
        }
    }
}
