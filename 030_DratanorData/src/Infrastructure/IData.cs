namespace Dratanor.Data.Infrastructure;

/// <summary>
/// The data of a data service: read through <see cref="IReadableData"/>, changed through
/// <see cref="IWritableData"/>.
/// </summary>
public interface IData : IDataEquatable<IData>
{
}
