using System.ComponentModel;

namespace Dratanor.SpreadsheetML;

/// <summary>
/// Number formats; each Description holds the attribute text, which for most members has a space or
/// slash that the member name lacks.
/// </summary>
public enum Format
{
    /// <summary>
    /// Custom is the first member, so default(Format) is Custom and not General.
    /// </summary>
    [Description("Custom")]
    Custom,
    /// <summary>
    /// General Number:
    ///    1234.1234 = ####.####
    ///    Use this format for any general number
    ///    where you do not want thousands-separator
    ///    punctuation. 
    /// </summary>
    [Description("General")]
    General,
    /// <summary>
    /// General Number:
    ///    1234.1234 = ####.####
    ///    Use this format for any general number
    ///    where you want thousands-separator
    ///    punctuation. 
    /// </summary>
    [Description("General Number")]
    GeneralNumber,
    /// <summary>
    /// April 14, 99 5:30 AM = mm/dd/yy hh:mm
    ///    Call a function to format the date and
    ///    time. 
    /// </summary>
    [Description("General Date")]
    GeneralDate,
    /// <summary>
    /// April 14, 1999 = mmmm d, yyyy
    ///    Call a function to enter just the date.
    ///    Longer version of formatdateontable.
    /// </summary>
    [Description("Long Date")]
    LongDate,
    /// <summary>
    ///  14-Apr-99 = dd-mmm-yy
    ///    Call a function to enter just the date.
    ///    Medium version of formatdateontable.
    /// </summary>
    [Description("Medium Date")]
    MediumDate,
    /// <summary>
    ///  4/14/1999 = m/d/yyyy
    ///  Shortest version of formatdateontable.
    ///  Cell width must be greater than 7 characters.
    ///  Error results from small cell width can be
    ///  prevented by testing and adjusting mask.
    /// </summary>
    [Description("Short Date")]
    ShortDate,
    /// <summary>
    /// 5:30:55 PM = hh:mm:ss AM/PM
    /// Call a function to enter just the time.
    /// </summary>
    [Description("Long Time")]
    LongTime,
    /// <summary>
    /// 5:30 PM = hh:mm PM
    /// Call a function to enter just the time.
    /// </summary>
    [Description("Medium Time")]
    MediumTime,
    /// <summary>
    /// 17:30 = hh:mm
    /// Call a function to enter just the time.
    /// </summary>
    [Description("Short Time")]
    ShortTime,
    /// <summary>
    /// 1234.21 = #,##0.00;(#,##0.00)
    /// </summary>
    [Description("Currency")]
    Currency,
    /// <summary>
    /// 1,234.56 = #.##0,00;(#.##0,00) with the Euro symbol
    /// </summary>
    [Description("Euro Currency")]
    EuroCurrency,
    /// <summary>
    /// 1234.2 = ####.00
    /// </summary>
    [Description("Fixed")]
    Fixed,
    /// <summary>
    /// 1234.21 = #,##0.00
    /// </summary>
    [Description("Standard")]
    Standard,
    /// <summary>
    /// 1.21E2 = 0.00%
    /// </summary>
    [Description("Percent")]
    Percent,
    /// <summary>
    /// 1.2345E+10 = 0.00E+00
    /// </summary>
    [Description("Scientific")] 
    Scientific,
    /// <summary>
    /// Yes = "Yes";"Yes";"No"
    /// </summary>
    [Description("Yes/No")]
    YesNo,
    /// <summary>
    /// True = "True";"True";"False"
    /// </summary>
    [Description("True/False")]
    TrueFalse,
    /// <summary>
    /// On = "On";"On";"Off"
    /// </summary>
    [Description("On/Off")]
    OnOff
}
