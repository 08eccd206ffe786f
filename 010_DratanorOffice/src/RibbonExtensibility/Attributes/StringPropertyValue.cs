/*
 * Holds a string of 1 to 1024 characters as an attribute value that leaves its attribute name
 * unchanged.
 */
using System;

namespace Dratanor.Office.Extensibility.Attributes
{
    public class StringPropertyValue : IPropertyValue
    {
        public StringPropertyValue(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // The length limits throw InvalidOperationException, not ArgumentException. An empty
            // string or one of 1025 characters fails, while 1024 passes.
            if (value.Length < 1)
            {
                throw new InvalidOperationException("Value must be at least one character");
            }

            if (value.Length > 1024)
            {
                throw new InvalidOperationException($"Value must be maximum 1024 characters but was {value.Length}");
            }

            Value = value;
        }

        public string Value { get; }

        public string GetNameVariant(string name) => name;
    }
}
