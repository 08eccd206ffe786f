/*
 * Wraps a non-null string, which may be empty, as a value that leaves its attribute name
 * unchanged.
 */
using System;

namespace Dratanor.Office.Extensibility.Attributes
{
    public class Property : IPropertyValue
    {
        public Property(string value) => this.Value = value ?? throw new ArgumentNullException(nameof(value));

        public string Value { get; }

        /// <summary>
        /// Returning name as is means a Property never renames its attribute.
        /// </summary>
        public string GetNameVariant(string name) => name;
    }
}
