namespace Dratanor.SpreadsheetML;

/// <summary>
/// Types a Data value can have; member names match the attribute text so that ValueAsEnum can parse
/// them.
/// </summary>
public enum DataType
{
    /// <summary>
    /// Allowable numeric strings. Must adhere to a subset of the XML Schema
    /// Part 2: Datatypes Recommendation.
    /// </summary>
    Number,
    /// <summary>
    /// Allowable datetime strings. Must be in ISO8601 format and adhere to
    /// the Complete representation, localtime (T) followed by the
    /// Complete representation, timezone (Z) subsets of the format as defined.
    ///
    /// Example: 2004-06-06T12:00:00.000Z.0  which indicates June 6th, 2004
    /// at NOON in the localtime zone.
    /// 
    /// Time elements may be omitted if zero: 2004-06-06
    ///
    /// Extended years are not supported.
    /// </summary>
    DateTime,
    /// <summary>
    /// Allowable values are 0 and 1, representing FALSE and TRUE, respectively.
    /// </summary>
    Boolean,
    /// <summary>
    /// Arbitrary string of text.
    /// </summary>
    String,
    /// <summary>
    /// Allowable values are: ##N/A, ##NAME?, ##NULL!,
    /// ##DIV/0!, ##VALUE! and ##REF!. Extended error numbers are not supported.
    /// </summary>
    Error
}
