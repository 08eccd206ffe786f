using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Readers.Excel;

/// <summary>
/// Whether a name belongs to the workbook or to one of its worksheets.
/// </summary>
public enum Scope
{
    Workbook,
    Worksheet,
}

/// <summary>
/// A range given by its name: "Sales" for a name of the workbook, "Sheet1!Sales" for a name of a
/// worksheet.
/// </summary>
public sealed record NamedRange(string FullName) : IExcelRange
{
    public string Name => FullName[(FullName.LastIndexOf('!') + 1)..];

    public Scope Scope => FullName.Contains('!') ? Scope.Worksheet : Scope.Workbook;

    public bool IsDataEqual(IExcelRange other) => Equals(other);

    public int CompareTo(IExcelRange other)
        => other is NamedRange named ? string.CompareOrdinal(FullName, named.FullName) : other is null ? 1 : -1;

    /// <summary>
    /// The same name, taken from the workbook rather than from a worksheet.
    /// </summary>
    public NamedRange ToWorkbookScope() => new(Name);

    public sealed class Serializer : CompositeSerializer<NamedRange>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<string>(0, nameof(FullName));
        }
    }
}
