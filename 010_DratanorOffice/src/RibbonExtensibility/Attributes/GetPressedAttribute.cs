/*
 * Binds a callback name to the ribbon's getPressed property, wrapping it as a plain Property so
 * the name is emitted unchanged.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    using System;

    public class GetPressedAttribute : PropertyValueRibbonAttribute
    {
        public GetPressedAttribute(string callback)
            : base(new Property(callback), "getPressed")
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // Property itself accepts an empty string, so an empty callback name is rejected here.
            if (callback.Length < 1)
            {
                throw new ArgumentException("Name of callback function was too short.");
            }
        }
    }
}
