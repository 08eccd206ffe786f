namespace Dratanor.Data.Excel.Reading;

/// <summary>
/// How the range to read is found from the range given (as it is, or grown greedily).
/// </summary>
public interface IExcelReadingStrategy : IEquatable<IExcelReadingStrategy>
{
}
