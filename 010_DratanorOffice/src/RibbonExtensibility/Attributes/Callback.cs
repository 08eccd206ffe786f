/*
 * Holds a non-null callback name and derives the getter-style attribute name used when an
 * attribute's value comes from a callback.
 */
using System;

namespace Dratanor.Office.Extensibility.Attributes
{
    public class Callback : IPropertyValue
    {
        public Callback(string callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            this.Value = callback;
        }

        public string Value { get; }

        /// <summary>
        /// Upper-cases only the first character and prefixes "get", so "description" gives
        /// "getDescription"; a null or empty name throws because there is no first character to
        /// change.
        /// </summary>
        public string GetNameVariant(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("There is no first letter");
            }

            char[] array = name.ToCharArray();
            array[0] = char.ToUpper(array[0]);
            return "get" + new string(array);
        }
    }
}
