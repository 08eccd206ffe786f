/*
 * Emits the image property from a plain, built-in or Callback value; the value's GetNameVariant
 * decides the final attribute name.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    public class IconAttribute : PropertyValueRibbonAttribute
    {
        public IconAttribute(Property image) : base(image, "image")
        {
        }

        public IconAttribute(BuiltinProperty builtin) : base(builtin, "image")
        {
        }

        public IconAttribute(Callback callback) : base(callback, "image")
        {
        }
    }
}
