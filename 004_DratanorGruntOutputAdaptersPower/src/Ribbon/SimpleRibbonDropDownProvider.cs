/*
 * Gathers the font, font-size and number-format dropdowns in one place for the ribbon. The
 * constructor stores each of them and rejects a null argument with ArgumentNullException.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public class SimpleRibbonDropDownProvider : IRibbonDropDownProvider
    {
        public SimpleRibbonDropDownProvider
        (
            IFontOptionsDropDown fontOptionsDropDown,
            IFontSizeOptionsDropDown fontSizeOptionsDropDown,
            INumberFormatPresetOptionsDropDown numberFormatPresetOptionsDropDown
        )
        {
            // The three checks run in parameter order, so when several arguments are null, the
            // exception names the first one.
            FontOptionsDropDown = fontOptionsDropDown ?? throw new ArgumentNullException(nameof(fontOptionsDropDown));
            FontSizeOptionsDropDown = fontSizeOptionsDropDown ?? throw new ArgumentNullException(nameof(fontSizeOptionsDropDown));
            NumberFormatPresetOptionsDropDown = numberFormatPresetOptionsDropDown ?? throw new ArgumentNullException(nameof(numberFormatPresetOptionsDropDown));
        }

        #region IRibbonDropDownProvider

        /// <summary>
        /// The getter-only properties hold the instances passed in. They are set only in the
        /// constructor.
        /// </summary>
        public IFontOptionsDropDown FontOptionsDropDown { get; }

        public IFontSizeOptionsDropDown FontSizeOptionsDropDown { get; }

        public INumberFormatPresetOptionsDropDown NumberFormatPresetOptionsDropDown { get; }

        #endregion // IRibbonDropDownProvider
    }
}
