/*
 * Binds a callback name to the ribbon's onAction property, wrapping it as a plain Property so the
 * name is emitted unchanged.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    using System;

    public class OnActionAttribute : PropertyValueRibbonAttribute
    {
        public OnActionAttribute(string callback)
            : base(new Property(callback), "onAction")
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
