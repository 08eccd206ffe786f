/*
 * Describes a date granularity for an axis as one of six fixed index values (day, month, year,
 * quarter, week, decade). The static properties create a new instance on every read, so equality,
 * hashing and the == operator compare only the index. Sort order does not follow the index:
 * CompareTo and the relational operators go by ComparableValue, so decade ranks highest and day
 * lowest. Modulo maps a DateTime to a bucket at this level's unit, and the serializer stores only
 * the index.
 */
using Dratanor.Library.Extensions;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// Date axis level.
/// </summary>
public sealed class DateAxisLevel
    : IAxisLevel,
        IEquatable<IAxisLevel>,
        IEquatable<DateAxisLevel>,
        IComparable<DateAxisLevel>
{
    //
    // Constants.
    //
    #region Constants

    private const int c_dayIndex = 0;
    /// <summary>
    /// The index values are not in order of coarseness: decade is 5 but year is 2 and quarter is 3.
    /// Sort or compare levels with ComparableValue or CompareTo, never by index.
    /// </summary>
    private const int c_decadeIndex = 5;
    private const int c_monthIndex = 1;
    private const int c_quarterIndex = 3;
    private const int c_weekIndex = 4;
    private const int c_yearIndex = 2;

    #endregion
    //
    // Fields.
    //
    #region Fields

    /// <sumary>
    /// Index.
    /// </sumary>
    private readonly int _index;

    #endregion

    //
    // Constructors.
    //
    #region Constructors

    /// <sumary>
    /// Create.
    /// </sumary>
    private DateAxisLevel(int index) => _index = index;

    #endregion

    //
    // Properties.
    //
    #region Properties

    /// <sumary>
    /// Day.
    /// </sumary>
    public static DateAxisLevel Day => new DateAxisLevel(c_dayIndex);

    /// <sumary>
    /// Decade.
    /// </sumary>
    public static DateAxisLevel Decade => new DateAxisLevel(c_decadeIndex);

    /// <sumary>
    /// Month.
    /// </sumary>
    public static DateAxisLevel Month => new DateAxisLevel(c_monthIndex);

    /// <sumary>
    /// Quarter.
    /// </sumary>
    public static DateAxisLevel Quarters => new DateAxisLevel(c_quarterIndex);

    /// <sumary>
    /// Week.
    /// </sumary>
    public static DateAxisLevel Weeks => new DateAxisLevel(c_weekIndex);

    /// <sumary>
    /// Year.
    /// </sumary>
    public static DateAxisLevel Year => new DateAxisLevel(c_yearIndex);

    #endregion

    /// <summary>
    /// Serializer.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DateAxisLevel>
    {
        protected override void Configure()
        {
            // The private constructor is skipped, so _index is filled only from the member
            // registered below.
            SkipConstructor = true;
            // c_dayIndex is used here for its value 0, as the slot number of _index in serialized
            // data. Changing that constant would also move the serialized slot.
            RegisterMember<int>(c_dayIndex, "_index");
        }
    }

    //
    // Methods.
    //
    #region Methods

    /// <summary>
    /// All.
    /// </summary>
    public static IEnumerable<DateAxisLevel> All()
    {
        // Yields from coarsest to finest, which is descending ComparableValue order (10, 8, 7, 5,
        // 3, 1). Each call yields new instances, which still compare equal by index.
        yield return Decade;
        yield return Year;
        yield return Quarters;
        yield return Month;
        yield return Weeks;
        yield return Day;
    }

    /// <summary>
    /// Ranks levels by coarseness, with gaps between the numbers. An index outside the six known
    /// values ranks 0, below Day. For example, Year (8) compared with Month (5) gives a positive
    /// result, so Year &gt; Month.
    /// </summary>
    public int ComparableValue() =>
        _index switch
        {
            c_decadeIndex => 10,
            c_yearIndex => 8,
            c_quarterIndex => 7,
            c_monthIndex => 5,
            c_weekIndex => 3,
            c_dayIndex => 1,
            _ => 0,
        };

    /// <summary>
    /// A null other counts as rank 0, so any of the six known levels compares greater than null.
    /// </summary>
    public int CompareTo(DateAxisLevel? other) => ComparableValue().CompareTo(other?.ComparableValue() ?? 0);

    /// <inheritdoc />
    public bool Equals(DateAxisLevel? other) => other is not null && _index == other._index;

    /// <inheritdoc />
    public bool Equals(IAxisLevel? other) => Equals(other as DateAxisLevel);

    /// <inheritdoc />
    public override bool Equals(object? obj) => Equals(obj as DateAxisLevel);

    /// <inheritdoc />
    public override int GetHashCode() => HashCode.Combine(_index);

    /// <summary>
    /// Module.
    /// </summary>
    public int Modulo(int modulo, DateTime value) =>
        _index switch
        {
            c_decadeIndex => value.Year % modulo,
            c_yearIndex => value.Year % modulo,
            c_quarterIndex => (int)Math.Ceiling(value.Month / 3d) % modulo,
            c_monthIndex => value.Month % modulo,
            c_weekIndex => value.ToIso8601Weeknumber() % modulo,
            c_dayIndex => value.Day % modulo,
            _ => 0,
        };

    /// <inheritdoc />
    public override string ToString() =>
        _index switch
        {
            c_decadeIndex => "Decade",
            c_yearIndex => "Year",
            c_quarterIndex => "Quarter",
            c_monthIndex => "Month",
            c_weekIndex => "Week",
            c_dayIndex => "Day",
            _ => "Unknown",
        };

    #endregion

    //
    // Operators.
    //
    #region Operators

    /// <inheritdoc />
    public static bool operator ==(DateAxisLevel? left, DateAxisLevel? right) => left?._index == right?._index;

    /// <inheritdoc />
    public static bool operator !=(DateAxisLevel? left, DateAxisLevel? right) => !(left == right);

    /// <inheritdoc />
    public static bool operator <=(DateAxisLevel? left, DateAxisLevel? right) => left.CompareTo(right) <= 0;

    /// <inheritdoc />
    public static bool operator <(DateAxisLevel? left, DateAxisLevel? right) => left.CompareTo(right) < 0;

    /// <inheritdoc />
    public static bool operator >=(DateAxisLevel? left, DateAxisLevel? right) => left.CompareTo(right) >= 0;

    /// <inheritdoc />
    public static bool operator >(DateAxisLevel? left, DateAxisLevel? right) => left.CompareTo(right) > 0;

    #endregion
}
