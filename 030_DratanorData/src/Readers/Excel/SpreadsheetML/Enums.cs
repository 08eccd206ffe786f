/*
 * Enumerations describing SpreadsheetML cell data types, built-in number formats, alignment,
 * border lines, fill patterns, underline and script positions. It also holds the namespace URI
 * that the reader classes combine with every element and attribute name they look up. None of
 * these types carries logic of its own. The Format members keep their display text in Description
 * attributes.
 */
using System.ComponentModel;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    /// <summary>
    /// Defines the data type for a cell.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// Number is the first member, so it is the value of default(DataType) and of any unset
        /// field of this type.
        /// </summary>
        Number,
        DateTime,
        Boolean,
        String,
        Error,
    }

    /// <summary>
    /// Specifies a built-in format type.
    /// </summary>
    public enum Format
    {
        /// <summary>
        /// Each Description holds the display text for its member, which may contain spaces or a
        /// slash, as in "Yes/No", that an identifier cannot.
        /// </summary>
        [Description("Custom")]
        Custom,

        [Description("General")]
        General,

        [Description("General Number")]
        GeneralNumber,

        [Description("General Date")]
        GeneralDate,

        [Description("Long Date")]
        LongDate,

        [Description("Medium Date")]
        MediumDate,

        [Description("Short Date")]
        ShortDate,

        [Description("Long Time")]
        LongTime,

        [Description("Medium Time")]
        MediumTime,

        [Description("Short Time")]
        ShortTime,

        [Description("Currency")]
        Currency,

        [Description("Euro Currency")]
        EuroCurrency,

        [Description("Fixed")]
        Fixed,

        [Description("Standard")]
        Standard,

        [Description("Percent")]
        Percent,

        [Description("Scientific")]
        Scientific,

        [Description("Yes/No")]
        YesNo,

        [Description("True/False")]
        TrueFalse,

        [Description("On/Off")]
        OnOff,
    }

    public enum Horizontal
    {
        Automatic,
        Left,
        Center,
        Right,
        Fill,
        Justify,
        CenterAcrossSelection,
        Distributed,
        JustifyDistributed,
    }

    public enum LineStyle
    {
        None,
        Continuous,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        SlantDashDot,
        Double,
    }

    public static class NameSpace
    {
        /// <summary>
        /// Row, Style, Table, Workbook, Worksheet and SpreadsheetMLReader build their XNames from
        /// this URI, so elements and attributes match only when qualified with it; an attribute
        /// written without a namespace prefix is in no namespace and is not found.
        /// </summary>
        public const string SPREADSHEET = "urn:schemas-microsoft-com:office:spreadsheet";
    }

    public enum Pattern
    {
        None,
        Solid,
        Gray75,
        Gray50,
        Gray25,
        Gray125,
        Gray0625,
        HorzStripe,
        VertStripe,
        ReverseDiagStripe,
        DiagStripe,
        DiagCross,
        ThickDiagCross,
        ThinHorzStripe,
        ThinVertStripe,
        ThinReverseDiagStripe,
        ThinDiagStripe,
        ThinHorzCross,
        ThinDiagCross,
    }

    /// <summary>
    /// Defines where the border line is placed relative to the cell.
    /// </summary>
    public enum Position
    {
        Left,
        Top,
        Right,
        Bottom,
    }

    public enum Underline
    {
        None,
        Single,
        Double,
        SingleAccounting,
        DoubleAccounting,
    }

    public enum Vertical
    {
        Automatic,
        Top,
        Center,
        Bottom,
        Justify,
        Distributed,
        JustifyDistributed,
    }

    public enum VerticalAlign
    {
        None,
        Subscript,
        Superscript,
    }
}
