namespace Dratanor.Data.MigrationTypes;

/// <summary>
/// Text content as the first stored format knew it; migrated to <see cref="Infrastructure.Text"/> on reading.
/// </summary>
public interface ITextContentV1
{
}
