/*
 * Holds a non-null identifier for a built-in control and turns an attribute name into its Mso
 * form.
 */
using System;

namespace Dratanor.Office.Extensibility.Attributes
{
    public class BuiltinProperty : IPropertyValue
    {
        public BuiltinProperty(string identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException(nameof(identifier));
            }

            this.Value = identifier;
        }

        public string Value { get; }

        /// <summary>
        /// Appends "Mso" to the name, so "id" becomes "idMso" and "insertAfter" becomes
        /// "insertAfterMso".
        /// </summary>
        public string GetNameVariant(string name) => name + "Mso";
    }
}
