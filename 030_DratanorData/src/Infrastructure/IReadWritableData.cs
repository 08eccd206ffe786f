namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Data that can be both read and written.
/// </summary>
public interface IReadWritableData : IReadableData, IWritableData
{
}
