/*
 * Emits the keytip property from a fixed Property value or a Callback, and checks only the fixed
 * form.
 */
namespace Dratanor.Office.Extensibility.Attributes
{
    using System;

    public class KeytipAttribute : PropertyValueRibbonAttribute
    {
        public KeytipAttribute(Property keytip) : base(keytip, "keytip")
        {
            if (keytip == null)
            {
                throw new ArgumentNullException("keytip");
            }

            if (keytip.Value == null)
            {
                throw new ArgumentNullException("Value");
            }

            // A fixed keytip must be one to three characters: "F" or "AB1" pass, while "" or
            // "ABCD" throw. The Callback overload below skips this check.
            if (keytip.Value.Length < 1 || keytip.Value.Length > 3)
            {
                throw new ArgumentException("Keytip must have length between 1 and 3.");
            }
        }

        public KeytipAttribute(Callback callback) : base(callback, "keytip")
        {
        }
    }
}
