/*
 * Holds one font entry for the ribbon dropdown: the font's key, its display name, and a control ID
 * made from the dropdown ID and the key.
 */
using System;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class FontOption
    {
        public FontOption(string dropDownId, Key fontOptionKey, string name)
        {
            if (dropDownId == null)
            {
                throw new ArgumentNullException(nameof(dropDownId));
            }

            FontOptionKey = fontOptionKey ?? throw new ArgumentNullException(nameof(fontOptionKey));
            Name = name ?? throw new ArgumentNullException(nameof(name));

            // The ID uses the key's string form after a hyphen, so two options can only share an
            // ID if their keys give the same string.
            FontID = $"{dropDownId}-{fontOptionKey}";
        }

        public string FontID { get; }

        public Key FontOptionKey { get; }

        public string Name { get; }
    }
}
