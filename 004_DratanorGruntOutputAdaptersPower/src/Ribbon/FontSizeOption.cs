/*
 * Holds one font-size entry for the ribbon dropdown: the point size and a control ID made from the
 * dropdown ID and the size as text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class FontSizeOption
    {
        public FontSizeOption(string dropDownId, double size)
        {
            DropDownId = dropDownId ?? throw new ArgumentNullException(nameof(dropDownId));
            Size = size;

            // Invariant culture makes sure the decimal separator is always a dot, so the ID is the
            // same on every machine. A German locale, for example, would otherwise give "10,5".
            string sizeString = size.ToString(CultureInfo.InvariantCulture).Replace(',', '-');
            // For example 10.5 under "Dratanor.Grunt.SetFontSizeCommand" gives
            // "Dratanor.Grunt.SetFontSizeCommand-10.5".
            FontSizeID = dropDownId + '-' + sizeString;
        }

        public string DropDownId { get; }

        public string FontSizeID { get; }

        public double Size { get; }
    }
}
